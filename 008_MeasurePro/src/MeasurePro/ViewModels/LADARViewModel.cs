using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using API.Globals;
using LadarInterfaceCSharpWrapper;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.ViewModels
{
    /// <summary>
    ///     The LADAR view model.
    /// </summary>
    public class LADARViewModel : INotifyPropertyChanged
    {
        /// <summary>
        ///     Gets or sets the ladar handle.
        /// </summary>
        [field: NonSerialized]
        private LADARHandle ladarHandle { get; set; }

        /// <summary>
        ///     Gets or sets the main window m.
        /// </summary>
        [field: NonSerialized]
        private MainWindowM mainWindowM { get; set; }

        /// <summary>
        ///     The ladar settings.
        /// </summary>
        [NonSerialized]
        public LADARSettings LADARSettings;

        /// <summary>
        ///     The start plane estimation command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _StartPlaneEstimationCommand;

        /// <summary>
        ///     The start plane scan command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _StartPlaneScanCommand;

        /// <summary>
        ///     The stop plane scan command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _StopPlaneScanCommand;

        /// <summary>
        ///     The plane scan start over command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _PlaneScanStartOverCommand;

        /// <summary>
        ///     The confirm lr plane path command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _ConfirmLrPlanePathCommand;

        /// <summary>
        ///     The lr jog up.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrJogUp;

        /// <summary>
        ///     The lr jog down.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrJogDown;

        /// <summary>
        ///     The lr jog left.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrJogLeft;

        /// <summary>
        ///     The lr jog right.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrJogRight;

        /// <summary>
        ///     The lr jog to.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrJogTo;

        /// <summary>
        ///     The lr set point command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrSetPointCommand;

        /// <summary>
        ///     The lr set weather station command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LrSetWeatherStationCommand;

        /// <summary>
        ///     The time stamp text.
        /// </summary>
        [NonSerialized]
        private string _TimeStampText;

        /// <summary>
        ///     The ref pt position text.
        /// </summary>
        [NonSerialized]
        private string _RefPtPositionText;

        /// <summary>
        ///     The lr x text.
        /// </summary>
        [NonSerialized]
        private string _LrXText;

        /// <summary>
        ///     The lr y text.
        /// </summary>
        [NonSerialized]
        private string _LrYText;

        /// <summary>
        ///     The lr z text.
        /// </summary>
        [NonSerialized]
        private string _LrZText;

        /// <summary>
        ///     The lr az text.
        /// </summary>
        [NonSerialized]
        private string _LrAzText;

        /// <summary>
        ///     The lr el text.
        /// </summary>
        [NonSerialized]
        private string _LrElText;

        /// <summary>
        ///     The lr dist text.
        /// </summary>
        [NonSerialized]
        private string _LrDistText;

        /// <summary>
        ///     The lr level text.
        /// </summary>
        [NonSerialized]
        private string _LrLevelText;

        /// <summary>
        ///     The lr snr text.
        /// </summary>
        [NonSerialized]
        private string _LrSnrText;

        /// <summary>
        ///     The lr optical switch text.
        /// </summary>
        [NonSerialized]
        private string _LrOpticalSwitchText;

        /// <summary>
        ///     The lr encoder az text.
        /// </summary>
        [NonSerialized]
        private string _LrEncoderAzText;

        /// <summary>
        ///     The lr encoder el text.
        /// </summary>
        [NonSerialized]
        private string _LrEncoderElText;

        /// <summary>
        ///     The lr body temp text.
        /// </summary>
        [NonSerialized]
        private string _LrBodyTempText;

        /// <summary>
        ///     The lr air temp text.
        /// </summary>
        [NonSerialized]
        private string _LrAirTempText;

        /// <summary>
        ///     The lr air pressure text.
        /// </summary>
        [NonSerialized]
        private string _LrAirPressureText;

        /// <summary>
        ///     The lr air humidity text.
        /// </summary>
        [NonSerialized]
        private string _LrAirHumidityText;

        /// <summary>
        ///     The lr mat temp 1 text.
        /// </summary>
        [NonSerialized]
        private string _LrMatTemp1Text;

        /// <summary>
        ///     The lr mat temp 2 text.
        /// </summary>
        [NonSerialized]
        private string _LrMatTemp2Text;

        /// <summary>
        ///     The lr mat temp 3 text.
        /// </summary>
        [NonSerialized]
        private string _LrMatTemp3Text;

        /// <summary>
        ///     The lr dist bar.
        /// </summary>
        [NonSerialized]
        private float _LrDistBar;

        /// <summary>
        ///     The lr idle background.
        /// </summary>
        [NonSerialized]
        private string _LrIdleBackground;

        /// <summary>
        ///     The lr servo background.
        /// </summary>
        [NonSerialized]
        private string _LrServoBackground;

        /// <summary>
        ///     The lr index search background.
        /// </summary>
        [NonSerialized]
        private string _LrIndexSearchBackground;

        /// <summary>
        ///     The lr scanning background.
        /// </summary>
        [NonSerialized]
        private string _LrScanningBackground;

        /// <summary>
        ///     The lr x label.
        /// </summary>
        [NonSerialized]
        private string _LrXLabel;

        /// <summary>
        ///     The lr y label.
        /// </summary>
        [NonSerialized]
        private string _LrYLabel;

        /// <summary>
        ///     The lr z label.
        /// </summary>
        [NonSerialized]
        private string _LrZLabel;

        /// <summary>
        ///     The lr az label.
        /// </summary>
        [NonSerialized]
        private string _LrAzLabel;

        /// <summary>
        ///     The lr el label.
        /// </summary>
        [NonSerialized]
        private string _LrElLabel;

        /// <summary>
        ///     The lr dist label.
        /// </summary>
        [NonSerialized]
        private string _LrDistLabel;

        /// <summary>
        ///     The lr encoder az label.
        /// </summary>
        [NonSerialized]
        private string _LrEncoderAzLabel;

        /// <summary>
        ///     The lr encoder el label.
        /// </summary>
        [NonSerialized]
        private string _LrEncoderElLabel;

        /// <summary>
        ///     The lr body temp label.
        /// </summary>
        [NonSerialized]
        private string _LrBodyTempLabel;

        /// <summary>
        ///     The lr air temp label.
        /// </summary>
        [NonSerialized]
        private string _LrAirTempLabel;

        /// <summary>
        ///     The lr mat temp 1 label.
        /// </summary>
        [NonSerialized]
        private string _LrMatTemp1Label;

        /// <summary>
        ///     The lr mat temp 2 label.
        /// </summary>
        [NonSerialized]
        private string _LrMatTemp2Label;

        /// <summary>
        ///     The lr mat temp 3 label.
        /// </summary>
        [NonSerialized]
        private string _LrMatTemp3Label;

        /// <summary>
        ///     The lrst air temp label.
        /// </summary>
        [NonSerialized]
        private string _LRSetLrAirTempLabel;

        /// <summary>
        ///     The lrtool ball radius label.
        /// </summary>
        [NonSerialized]
        private string _LRToolBallRadiusLabel;

        /// <summary>
        ///     The lrtool ball line spacing label.
        /// </summary>
        [NonSerialized]
        private string _LRToolBallLineSpacingLabel;

        /// <summary>
        ///     The ld minimum distance value label.
        /// </summary>
        [NonSerialized]
        private string _LDMinimumDistanceValueLabel;

        /// <summary>
        ///     The ld maximum distance value label.
        /// </summary>
        [NonSerialized]
        private string _LDMaximumDistanceValueLabel;

        /// <summary>
        ///     The ld incidence angle limit for cad label.
        /// </summary>
        [NonSerialized]
        private string _LDIncidenceAngleLimitForCADLabel;

        /// <summary>
        ///     The plane mode top left ref pt selected.
        /// </summary>
        [NonSerialized]
        private bool _PlaneModeTopLeftRefPtSelected;

        /// <summary>
        ///     The plane mode top right ref pt selected.
        /// </summary>
        [NonSerialized]
        private bool _PlaneModeTopRightRefPtSelected;

        /// <summary>
        ///     The plane mode middle ref pt selected.
        /// </summary>
        [NonSerialized]
        private bool _PlaneModeMiddleRefPtSelected;

        /// <summary>
        ///     The plane mode bottom left ref pt selected.
        /// </summary>
        [NonSerialized]
        private bool _PlaneModeBottomLeftRefPtSelected;

        /// <summary>
        ///     The plane mode bottom right ref pt selected.
        /// </summary>
        [NonSerialized]
        private bool _PlaneModeBottomRightRefPtSelected;

        /// <summary>
        ///     The plane estimation visibility.
        /// </summary>
        [NonSerialized]
        private Visibility _PlaneEstimationVisibility;

        /// <summary>
        ///     The plane summary visibility.
        /// </summary>
        [NonSerialized]
        private Visibility _PlaneSummaryVisibility;

        /// <summary>
        ///     The plane estimation animation visibility.
        /// </summary>
        [NonSerialized]
        private Visibility _PlaneEstimationAnimationVisibility;

        /// <summary>
        ///     The plane estimation message.
        /// </summary>
        [NonSerialized]
        private string _PlaneEstimationMessage;

        /// <summary>
        ///     The lr jog by value.
        /// </summary>
        [NonSerialized]
        private int _LrJogByValue;

        /// <summary>
        ///     The lr jog to value az.
        /// </summary>
        [NonSerialized]
        private string _LrJogToValueAz;

        /// <summary>
        ///     The lr jog to value el.
        /// </summary>
        [NonSerialized]
        private string _LrJogToValueEl;

        /// <summary>
        ///     The lr plane scan resolution.
        /// </summary>
        [NonSerialized]
        private float _LrPlaneScanResolution;

        /// <summary>
        ///     The lr plane scan height.
        /// </summary>
        [NonSerialized]
        private int _LrPlaneScanHeight;

        /// <summary>
        ///     The lr plane scan width.
        /// </summary>
        [NonSerialized]
        private int _LrPlaneScanWidth;

        /// <summary>
        ///     The lr plane scan angle.
        /// </summary>
        [NonSerialized]
        private int _LrPlaneScanAngle;

        /// <summary>
        ///     The lr plane scan area.
        /// </summary>
        [NonSerialized]
        private string _LrPlaneScanArea;

        /// <summary>
        ///     The lr plane scan point num.
        /// </summary>
        [NonSerialized]
        private string _LrPlaneScanPointNum;

        /// <summary>
        ///     The lr plane step index.
        /// </summary>
        [NonSerialized]
        private int _LrPlaneStepIndex;

        /// <summary>
        ///     The plot var selection.
        /// </summary>
        [NonSerialized]
        private int _PlotVarSelection;

        /// <summary>
        ///     The lr flash light.
        /// </summary>
        [NonSerialized]
        private bool _LRFlashLight;

        /// <summary>
        ///     The lr go back after home.
        /// </summary>
        [NonSerialized]
        private bool _LRGoBackAfterHome;

        /// <summary>
        ///     The lr auto fit sphere after tool ball.
        /// </summary>
        [NonSerialized]
        private bool _LRAutoFitSphereAfterToolBall;

        /// <summary>
        ///     The lr enable disable area filter.
        /// </summary>
        [NonSerialized]
        private bool _LREnableDisableAreaFilter;

        /// <summary>
        ///     The lr group a verage value.
        /// </summary>
        [NonSerialized]
        private int _LRGroupAVerageValue;

        /// <summary>
        ///     The lr acquire color value.
        /// </summary>
        [NonSerialized]
        private bool _LRAcquireColorValue;

        /// <summary>
        ///     The lr set point x.
        /// </summary>
        [NonSerialized]
        private float _LrSetPointX;

        /// <summary>
        ///     The lr set point y.
        /// </summary>
        [NonSerialized]
        private float _LrSetPointY;

        /// <summary>
        ///     The lr set point z.
        /// </summary>
        [NonSerialized]
        private float _LrSetPointZ;

        /// <summary>
        ///     The lrst air temp.
        /// </summary>
        [NonSerialized]
        private float _LRSetAirTemp;

        /// <summary>
        ///     The lrst air pressure.
        /// </summary>
        [NonSerialized]
        private float _LRSetAirPressure;

        /// <summary>
        ///     The lrst air humidity.
        /// </summary>
        [NonSerialized]
        private float _LRSetAirHumidity;

        /// <summary>
        ///     The lrtool ball radius value.
        /// </summary>
        [NonSerialized]
        private float _LRToolBallRadiusValue;

        /// <summary>
        ///     The lrtool ball line spacing value.
        /// </summary>
        [NonSerialized]
        private float _LRToolBallLineSpacingValue;

        /// <summary>
        ///     The ld minimum distance value.
        /// </summary>
        [NonSerialized]
        private float _LDMinimumDistanceValue;

        /// <summary>
        ///     The ld maximum distance value.
        /// </summary>
        [NonSerialized]
        private float _LDMaximumDistanceValue;

        /// <summary>
        ///     The ld incidence angle limit for cad.
        /// </summary>
        [NonSerialized]
        private double _LDIncidenceAngleLimitForCAD;

        /// <summary>
        ///     The lr set point x label.
        /// </summary>
        [NonSerialized]
        private string _LrSetPointXLabel;

        /// <summary>
        ///     The lr set point y label.
        /// </summary>
        [NonSerialized]
        private string _LrSetPointYLabel;

        /// <summary>
        ///     The lr set point z label.
        /// </summary>
        [NonSerialized]
        private string _LrSetPointZLabel;

        /// <summary>
        ///     The lr num nn points.
        /// </summary>
        [NonSerialized]
        private uint _LRNumNNPoints;

        /// <summary>
        ///     The lr point density scale.
        /// </summary>
        [NonSerialized]
        private float _LRPointDensityScale;

        /// <summary>
        ///     The lrpc retain percentage.
        /// </summary>
        [NonSerialized]
        private float _LRPCRetainPercentage;

        /// <summary>
        ///     The lr iteration count.
        /// </summary>
        [NonSerialized]
        private uint _LRIterationCount;

        /// <summary>
        ///     The _ frame selection visibility.
        /// </summary>
        private Visibility _FrameSelectionVisibility;

        /// <summary>
        ///     The _ coord frames list.
        /// </summary>
        private ObservableCollection<string> _CoordFramesList;

        /// <summary>
        ///     The _ coord frame name.
        /// </summary>
        private string _CoordFrameName;

        /// <summary>
        ///     The lr omap ip.
        /// </summary>
        [NonSerialized]
        private string _LROmapIP;

        /// <summary>
        ///     The scan resolutioncombo box selected index.
        /// </summary>
        [NonSerialized]
        private int _ScanResolutioncomboBoxSelectedIndex;

        /// <summary>
        ///     The ld park after scan.
        /// </summary>
        [NonSerialized]
        private bool _LDParkAfterScan;

        /// <summary>
        ///     The ld load i 360 prm command.
        /// </summary>
        [NonSerialized]
        private DelegateCommand _LDLoadI360PRMCommand;

        /// <summary>
        ///     The ld single point avg time.
        /// </summary>
        [NonSerialized]
        private uint _LDSinglePointAvgTime;

        /// <summary>
        ///     The ld sbcali test nominal length label.
        /// </summary>
        [NonSerialized]
        private string _LDSBCaliTestNominalLengthLabel;

        /// <summary>
        ///     The ld sbcali test nominal length value.
        /// </summary>
        [NonSerialized]
        private double _LDSBCaliTestNominalLengthValue;

        /// <summary>
        ///     The calculate grid checked.
        /// </summary>
        [NonSerialized]
        private bool _CalculateGridChecked;

        /// <summary>
        ///     The tracker grid font color.
        /// </summary>
        [NonSerialized]
        private string _TrackerGridFontColor;

        /// <summary>
        ///     The _ drox axis.
        /// </summary>
        private string _DROXAxis;

        /// <summary>
        ///     The droy axis.
        /// </summary>
        [NonSerialized]
        private string _DROYAxis;

        /// <summary>
        ///     The droz axis.
        /// </summary>
        [NonSerialized]
        private string _DROZAxis;

        /// <summary>
        ///     The tracker x axis label.
        /// </summary>
        [NonSerialized]
        private string _TrackerXAxisLabel;

        /// <summary>
        ///     The tracker y axis label.
        /// </summary>
        [NonSerialized]
        private string _TrackerYAxisLabel;

        /// <summary>
        ///     The tracker z axis label.
        /// </summary>
        [NonSerialized]
        private string _TrackerZAxisLabel;

        /// <summary>
        ///     The tracker gridv probe.
        /// </summary>
        [NonSerialized]
        private Visibility _TrackerGridvProbe;

        /// <summary>
        ///     The tracker grid gdt.
        /// </summary>
        [NonSerialized]
        private Visibility _TrackerGridGDT;

        /// <summary>
        ///     The tracker grid six do f.
        /// </summary>
        [NonSerialized]
        private Visibility _TrackerGridSixDOF;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LADARViewModel" /> class.
        /// </summary>
        /// <param name="lADAR">
        ///     The l ADAR.
        /// </param>
        /// <param name="mainWindowM">
        ///     The main window m.
        /// </param>
        public LADARViewModel(LADARHandle lADAR, MainWindowM mainWindowM)
        {
            try
            {
                ladarHandle = lADAR;
                this.mainWindowM = mainWindowM;
                // A provisional settings object keyed by display name is used until the device
                // serial number is known, in LRConnected or InitialGUIUpdates.
                LADARSettings = new LADARSettings(ladarHandle.DisplayName);

                //Sets up the Tracker DRO window
                MeasureProUtilities.InvokeUIAction(
                    () => { TrackerDRO = new Views.DROGrid(this); },
                    true);

                // These are static events, so the subscriptions keep this instance alive until
                // they are removed in ClearDataAfterDelete.
                MainWindowM.CoordinateSystemUpdatedEvent += MainWindowM_CoordinateSystemUpdatedEvent;
                TreeModel.CoordinateFrameAddedDeletedDelegate += TreeModel_CoordinateFrameAddedDeletedEvent;

                //Start tracker DRO window hidden
                TrackerGridvProbe = Visibility.Collapsed;
                TrackerGridGDT = Visibility.Collapsed;
                TrackerGridSixDOF = Visibility.Collapsed;

                // The counter starts at a multiple of 3 so the first real-time sample draws the
                // laser line.
                LDLaserAndAZELSimulationUpdateRate = 3;
                LDLaserVizHiddenDueToDistanceError = false;
                LrBodyTempText = "22";
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        ///     Finalizes an instance of the <see cref="LADARViewModel" /> class.
        /// </summary>
        ~LADARViewModel()
        {
            // TrackerDRO being non-null marks that the static event subscriptions are still
            // present. ClearDataAfterDelete nulls it when it removes them.
            if (TrackerDRO != null)
            {
                TrackerDRO = null;


                MainWindowM.CoordinateSystemUpdatedEvent -= MainWindowM_CoordinateSystemUpdatedEvent;
                TreeModel.CoordinateFrameAddedDeletedDelegate -= TreeModel_CoordinateFrameAddedDeletedEvent;
            }
        }

        /// <summary>
        ///     The clear data after delete.
        /// </summary>
        /// <returns>
        ///     The <see cref="MPError.ErrorCode" />.
        /// </returns>
        public MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                if (TrackerDRO != null)
                {
                    // The DRO view is released on the UI thread because it is a WPF object.
                    MeasureProUtilities.InvokeUIAction(
                        () => { TrackerDRO = null; },
                        true);

                    // Unsubscribing from the static events lets this instance be collected and
                    // stops it from reacting after deletion.
                    MainWindowM.CoordinateSystemUpdatedEvent -= MainWindowM_CoordinateSystemUpdatedEvent;
                    TreeModel.CoordinateFrameAddedDeletedDelegate -= TreeModel_CoordinateFrameAddedDeletedEvent;
                }

                // The handlers are removed only while the DRO exists, so a second call does
                // nothing and still reports success.
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        ///     The base class perform coordinate system task complete event.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void MainWindowM_CoordinateSystemUpdatedEvent(object sender,
            CoordinateSystemUpdatedArgs e)
        {
            try
            {
                // The enum values are compared as ints because the setting and the dialogue model
                // use different enum types.
                if ((int) MeasureProSetting.MPSettings.CoordinateSystem == (int) API.Globals.CoordinateSystem.Cartesian)
                {
                    TrackerXAxisLabel = Resources.X;
                    TrackerYAxisLabel = Resources.Y;
                    TrackerZAxisLabel = Resources.Z;
                }
                else
                {
                    TrackerXAxisLabel = Resources.Az;
                    TrackerYAxisLabel = Resources.El;
                    TrackerZAxisLabel = Resources.D;
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        ///     The tree model coordinate frame added deleted event.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The e.
        /// </param>
        private void TreeModel_CoordinateFrameAddedDeletedEvent(object sender,
            CoordinateFrameAddedDeletedArgs e)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Add and remove are done on the UI thread because the list is an
                        // ObservableCollection bound to the view.
                        if (e.AddedOrDeleted)
                        {
                            CoordFramesList.Add(e.FrameName);
                        }
                        else
                        {
                            // The check must run before the removal, because afterwards the name
                            // is no longer in the list.
                            var changeCoordFrame = CoordFrameName == e.FrameName;
                            CoordFramesList.Remove(e.FrameName);
                            if (changeCoordFrame)
                            {
                                // When the selected frame is deleted, selection falls back to the
                                // first remaining frame. This requires at least one frame to
                                // remain in the list.
                                CoordFrameName = CoordFramesList[0];
                            }
                        }

                        FrameSelectionVisibility = CoordFramesList.Count > 1
                            ? Visibility.Visible
                            : Visibility.Collapsed;
                    },
                    true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        ///<summary>
        ///    Used to update the LT's GUI during initial connection
        ///</summary>
        public void InitialGUIUpdates()
        {
            try
            {
                // If settings for this serial number are already known, a copy of them is used.
                // Otherwise a fresh set is made and registered.
                if (MeasureProSetting.LADARSettingsDict.ContainsKey(LADARSettings.DeviceSerialNumber))
                {
                    LADARSettings = new LADARSettings(MeasureProSetting.LADARSettingsDict[LADARSettings.DeviceSerialNumber]);
                }
                else
                {
                    LADARSettings = new LADARSettings(ladarHandle.DisplayName);
                    MeasureProSetting.LADARSettingsDict.Add(ladarHandle.DisplayName, LADARSettings);
                }
                var value = ladarHandle.scanSettings.temporal_group_average_size =
                    LADARSettings.LDGroupAVerageValueSettings;
                // Setting the index runs UpdateAverageFilterBasedOnScanResolution, which
                // overwrites LRGroupAVerageValue with the table value for that resolution. The
                // stored value is assigned on the next lines so that it wins over the table
                // default. Reordering these lines would lose the saved averaging size.
                ScanResolutioncomboBoxSelectedIndex = (int) LADARSettings.LDScanResolutionSettings;

                LRGroupAVerageValue = value;

                PlaneEstimationVisibility = Visibility.Hidden;
                PlaneSummaryVisibility = Visibility.Hidden;
                PlaneEstimationAnimationVisibility = Visibility.Hidden;

                //plane estimation and scan 

                _LRFlashLight = false;

                _StartPlaneEstimationCommand = new DelegateCommand(
                    ladarHandle.PlaneEstimation);
                _StartPlaneScanCommand = new DelegateCommand(
                    ladarHandle.PlaneScan);
                _StopPlaneScanCommand = new DelegateCommand(ladarHandle.StopPlaneScan, "LrStopPlaneScan");
                _PlaneScanStartOverCommand = new DelegateCommand(ladarHandle.PlaneScanStartOver);
                _ConfirmLrPlanePathCommand = new DelegateCommand(ladarHandle.ConfirmPlanePath);
                _LrSetPointCommand =
                    new DelegateCommand(() => { ladarHandle.SetPointCommandClicked(); });
                _LrSetWeatherStationCommand =
                    new DelegateCommand(() => { ladarHandle.SetWeatherStationData(); });
                _LDLoadI360PRMCommand = new DelegateCommand(LDLoadI360PRMCommandFunc);
                // Up and down turn the elevation, left and right the azimuth, by LrJogByValue.
                _LrJogUp = new DelegateCommand(() => { ladarHandle.LaserRadarJogBy(0, LrJogByValue); });
                _LrJogDown = new DelegateCommand(() => { ladarHandle.LaserRadarJogBy(0, -LrJogByValue); });
                _LrJogLeft = new DelegateCommand(() => { ladarHandle.LaserRadarJogBy(LrJogByValue, 0); });
                _LrJogRight = new DelegateCommand(() => { ladarHandle.LaserRadarJogBy(-LrJogByValue, 0); });
                _LrJogTo = new DelegateCommand(ladarHandle.LaserRadarJogTo);
                LrJogByValue = 10;
                //lrose settings

                _LRGoBackAfterHome = LADARSettings.LDGoBackAfterHomeSettings;
                _LRAutoFitSphereAfterToolBall = LADARSettings.LDAutoFitSphereAfterToolBallSettings;
                _LRSetAirTemp = LADARSettings.LDSetAirTempValueSettings;
                _LRSetAirPressure = LADARSettings.LDSetAirPressureValueSettings;
                _LRSetAirHumidity = LADARSettings.LDSetAirHumidityValueSettings;
                //redscan GUI 

                LrIdleBackground = "Gray";
                LrIndexSearchBackground = "Gray";
                LrScanningBackground = "Gray";
                LrServoBackground = "Gray";
                LrPlaneScanResolution = 0.1f; //degree/pixel


                LrPlaneScanHeight = 100;
                LrPlaneScanWidth = 100;
                LrPlaneScanPointNum = "0";

                //LT settings labels
                LRSetLrAirTempLabel = Resources.GenericAirTemp;
                LRToolBallRadiusLabel = Resources.GenericToolballRadius;
                LRToolBallLineSpacingLabel =
                    Resources.GenericToolballScanResolution;
                LRToolBallLineSpacingValue = LADARSettings.LDToolBallScanResolutionSettings;
                LRToolBallRadiusValue = LADARSettings.LDToolBallScanRadiusSettings;

                // The setter rejects values outside 1 to 2000. A stored value outside that range
                // leaves the previous value in place.
                LDSinglePointAvgTime = LADARSettings.LDSinglePointAvgTime;
                LDMinimumDistanceValueLabel =
                    Resources.GenericMinimumFocusingDistance;
                LDMaximumDistanceValue = LADARSettings.LDCADContourPathSettings.LDMaximumDistance;
                LDMaximumDistanceValueLabel =
                    Resources.GenericMaximumFocusingDistance;

                LDMinimumDistanceValue = LADARSettings.LDCADContourPathSettings.LDMinimumDistance;

                LDIncidenceAngleLimitForCADLabel = Resources.GenericIncidenceAngleLimitForCAD;
                LDIncidenceAngleLimitForCAD = LADARSettings.LDCADContourPathSettings.LDIncidenceAngle;
                // The IP goes through the LROmapIP validation first. The handle receives the
                // property's resulting value, so an invalid stored IP leaves the handle with the
                // previous address.
                ladarHandle.ConnectionIPAddress = LROmapIP = LADARSettings.LDOmapIPSettings;

                LREnableDisableAreaFilter = LADARSettings.LDUseAreaFilter;
                LDParkAfterScan = LADARSettings.LDParkSettings;
                LRAcquireColorValue = LADARSettings.LDAcquireColorSettings;
                // The device API takes flags as bytes: 1 for on, 0 for off.
                ladarHandle.scanSettings.color_point_cloud = LRAcquireColorValue ? (byte) 1 : (byte) 0;

                ladarHandle.scanSettings.apply_area_filter = LADARSettings.LDUseAreaFilter ? (byte) 1 : (byte) 0;
                // Each area filter value is copied into the view property and the handle's scan
                // settings in a single chained assignment. This keeps the two equal at load time.
                ladarHandle.scanSettings.area_filter_settings.number_of_nearest_neighbors_points =
                    LRNumNNPoints = LADARSettings.LDNumNNPointsSettings;
                ladarHandle.scanSettings.area_filter_settings.point_density_scale =
                    LRPointDensityScale = LADARSettings.LDPointDensityScaleSettings;
                ladarHandle.scanSettings.area_filter_settings
                        .simplification_and_regularization_pointcloud_retain_percentage =
                    LRPCRetainPercentage = LADARSettings.LDPCRetainPercentageSettings;
                ladarHandle.scanSettings.area_filter_settings.simplification_and_regularization_iteration_count =
                    LRIterationCount = LADARSettings.LDIterationCountSettings;

                //Tracker Settings

                if ((int) MeasureProSetting.MPSettings.CoordinateSystem == (int) API.Globals.CoordinateSystem.Cartesian)
                {
                    TrackerXAxisLabel = Resources.X;
                    TrackerYAxisLabel = Resources.Y;
                    TrackerZAxisLabel = Resources.Z;
                }
                else
                {
                    TrackerXAxisLabel = Resources.Az;
                    TrackerYAxisLabel = Resources.El;
                    TrackerZAxisLabel = Resources.D;
                }

                TrackerGridvProbe = Visibility.Collapsed;

                DROXAxis = "-----";
                DROYAxis = "-----";
                DROZAxis = "-----";

                TrackerGridFontColor = "DarkGreen";

                LDSBCaliTestNominalLengthLabel = Resources.GenericScalebarCalibrationNominalLength;
                // A nominal length of zero or less counts as unset. It is replaced by the global
                // scale bar test value, which is also written back into this device's settings.
                if (LADARSettings.LDScaleBarCalibrationTestSBNominalLength > 0)
                {
                    LDSBCaliTestNominalLengthValue = LADARSettings.LDScaleBarCalibrationTestSBNominalLength;
                }
                else
                {
                    // Both the view value and the stored setting receive the global default here.
                    LDSBCaliTestNominalLengthValue = LADARSettings.LDScaleBarCalibrationTestSBNominalLength =
                        MeasureProSetting.MPSettings.ScaleBarTestNominalValue;
                }

                // The list is rebuilt from the tree on every call, which replaces any earlier list
                // instance bound in the view.
                CoordFramesList = new ObservableCollection<string>(mainWindowM.TreeModel.GetAllCoordinateFrameNames()
                                                                              .Select(e => e));

                // If there is no active frame, the previous frame name is kept.
                if (TreeModel.ActiveCoordinateFrame != null) CoordFrameName = TreeModel.ActiveCoordinateFrame.DisplayName;

                // The frame selector is shown only when there is a real choice, meaning more than
                // one frame.
                FrameSelectionVisibility = CoordFramesList.Count > 1
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     The update laser radar task information labels.
        /// </summary>
        public void UpdateLaserRadarTaskInformationLabels()
        {
            try
            {
                LrXLabel = Resources.X;
                LrYLabel = Resources.Y;
                LrZLabel = Resources.Z;
                LrAzLabel = Resources.Az;
                LrElLabel = Resources.El;
                LrDistLabel = Resources.Distance;
                LrEncoderAzLabel = Resources.GenericEncoderAz;
                LrEncoderElLabel =
                    Resources.GenericEncoderEl;
                LrBodyTempLabel = Resources.GenericBodyTemp;
                LrAirTempLabel = Resources.GenericAirTemp;
                LrMatTemp1Label =
                    Resources.GenericMatTemp1;
                LrMatTemp2Label =
                    Resources.GenericMatTemp2;
                LrMatTemp3Label =
                    Resources.GenericMatTemp3;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     The update laser radar settings labels.
        /// </summary>
        public void UpdateLaserRadarSettingsLabels()
        {
            try
            {
                LrSetPointXLabel = Resources.X;
                LrSetPointYLabel = Resources.Y;
                LrSetPointZLabel = Resources.Z;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        ///<summary> 
        ///     Initializes the LTSettings window when opened
        /// </summary> 
        public void InitialGUIUpdatesLTSettings()
        {
            try
            {
                var value = ladarHandle.scanSettings.temporal_group_average_size =
                    LADARSettings.LDGroupAVerageValueSettings;
                // As in InitialGUIUpdates, the index must be set before LRGroupAVerageValue,
                // because its setter replaces the averaging value with the resolution default.
                ScanResolutioncomboBoxSelectedIndex = (int) LADARSettings.LDScanResolutionSettings;
                LRGroupAVerageValue = value;
                LRAcquireColorValue = LADARSettings.LDAcquireColorSettings;
                LRGoBackAfterHome = LADARSettings.LDGoBackAfterHomeSettings;
                LRAutoFitSphereAfterToolBall = LADARSettings.LDAutoFitSphereAfterToolBallSettings;
                LRSetAirTemp = LADARSettings.LDSetAirTempValueSettings;
                LRSetAirPressure = LADARSettings.LDSetAirPressureValueSettings;
                LRSetAirHumidity = LADARSettings.LDSetAirHumidityValueSettings;
                LRToolBallLineSpacingValue = LADARSettings.LDToolBallScanResolutionSettings;
                LRToolBallRadiusValue = LADARSettings.LDToolBallScanRadiusSettings;

                LDSinglePointAvgTime = LADARSettings.LDSinglePointAvgTime;
                LDMaximumDistanceValue = LADARSettings.LDCADContourPathSettings.LDMaximumDistance;
                LDMinimumDistanceValue = LADARSettings.LDCADContourPathSettings.LDMinimumDistance;
                LDIncidenceAngleLimitForCAD = LADARSettings.LDCADContourPathSettings.LDIncidenceAngle;
                LROmapIP = LADARSettings.LDOmapIPSettings;

                LREnableDisableAreaFilter = LADARSettings.LDUseAreaFilter;
                LRNumNNPoints = LADARSettings.LDNumNNPointsSettings;
                LRPointDensityScale = LADARSettings.LDPointDensityScaleSettings;
                LRPCRetainPercentage = LADARSettings.LDPCRetainPercentageSettings;
                LRIterationCount = LADARSettings.LDIterationCountSettings;
                LDParkAfterScan = LADARSettings.LDParkSettings;
                LDSBCaliTestNominalLengthValue = LADARSettings.LDScaleBarCalibrationTestSBNominalLength;

                CalculateGridChecked = LADARSettings.CalculateGrid;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        ///<summary> 
        ///     Update values when ok button is clicked in LTSettings window
        /// </summary> 
        public void LTSettingsOkClicked()
        {
            try
            {
                // The view values are copied into the settings object and the handle's scan
                // settings together, so the device and the saved configuration agree.
                LADARSettings.LDGroupAVerageValueSettings = LRGroupAVerageValue;
                ladarHandle.scanSettings.temporal_group_average_size = LADARSettings.LDGroupAVerageValueSettings;
                LADARSettings.LDAcquireColorSettings = LRAcquireColorValue;
                ladarHandle.scanSettings.color_point_cloud = LRAcquireColorValue ? (byte) 1 : (byte) 0;
                LADARSettings.LDGoBackAfterHomeSettings = LRGoBackAfterHome;
                LADARSettings.LDAutoFitSphereAfterToolBallSettings = LRAutoFitSphereAfterToolBall;
                LADARSettings.LDSetAirTempValueSettings = LRSetAirTemp;
                LADARSettings.LDSetAirPressureValueSettings = LRSetAirPressure;
                LADARSettings.LDSetAirHumidityValueSettings = LRSetAirHumidity;
                LADARSettings.LDToolBallScanResolutionSettings = LRToolBallLineSpacingValue;
                LADARSettings.LDToolBallScanRadiusSettings = LRToolBallRadiusValue;
                LADARSettings.LDSinglePointAvgTime = LDSinglePointAvgTime;
                LADARSettings.LDCADContourPathSettings.LDMaximumDistance =
                    LDMaximumDistanceValue;
                LADARSettings.LDCADContourPathSettings.LDMinimumDistance =
                    LDMinimumDistanceValue;
                LADARSettings.LDCADContourPathSettings.LDIncidenceAngle =
                    LDIncidenceAngleLimitForCAD;

                // The IP in the view has already passed validation in the LROmapIP setter, so the
                // handle and the settings receive the same address.
                ladarHandle.ConnectionIPAddress = LADARSettings.LDOmapIPSettings = LROmapIP;

                LADARSettings.LDUseAreaFilter = LREnableDisableAreaFilter;

                LADARSettings.LDScaleBarCalibrationTestSBNominalLength = LDSBCaliTestNominalLengthValue;

                LADARSettings.CalculateGrid = CalculateGridChecked;

                ladarHandle.scanSettings.apply_area_filter = LADARSettings.LDUseAreaFilter ? (byte) 1 : (byte) 0;
                ladarHandle.scanSettings.area_filter_settings.number_of_nearest_neighbors_points =
                    LADARSettings.LDNumNNPointsSettings = LRNumNNPoints;
                ladarHandle.scanSettings.area_filter_settings.point_density_scale =
                    LADARSettings.LDPointDensityScaleSettings = LRPointDensityScale;
                ladarHandle.scanSettings.area_filter_settings
                        .simplification_and_regularization_pointcloud_retain_percentage =
                    LADARSettings.LDPCRetainPercentageSettings = LRPCRetainPercentage;
                ladarHandle.scanSettings.area_filter_settings.simplification_and_regularization_iteration_count =
                    LADARSettings.LDIterationCountSettings = LRIterationCount;
                LADARSettings.LDParkSettings = LDParkAfterScan;
                // Parking is sent to the device as the GUI setting enum, not as a bool.
                if (LDParkAfterScan)
                {
                    ladarHandle.LadarGUISettings.automatic_parking = LadarGuiSettings.AutomaticParking.Enable;
                }
                else
                {
                    ladarHandle.LadarGUISettings.automatic_parking = LadarGuiSettings.AutomaticParking.Disable;
                }

                // The GUI settings, including parking and resolution, are pushed to the device
                // once all fields are set.
                ladarHandle.UpdateLRGuiSettigs();

                //Write settings to config
                if (MeasureProSetting.LADARSettingsDict.ContainsKey(LADARSettings.DeviceSerialNumber))
                {
                    MeasureProSetting.LADARSettingsDict[LADARSettings.DeviceSerialNumber] = LADARSettings;
                }
                MeasureProSetting.WriteConfigFileNewVersion();
                LogError.logger.Info("Settings: " + LADARSettings.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary> 
        ///     Called after LT is connected 
        /// </summary> 
        public void LRConnected(string serial_number)
        {
            try
            {
                // An unknown serial number adopts the current settings object and registers it
                // under that serial. A known serial number loads a copy of the stored settings
                // instead.
                if (!MeasureProSetting.LADARSettingsDict.ContainsKey(serial_number))
                {
                    LADARSettings.DeviceSerialNumber = serial_number;
                    MeasureProSetting.LADARSettingsDict.Add(serial_number, LADARSettings);
                }
                else
                {
                    LADARSettings = new LADARSettings(MeasureProSetting.LADARSettingsDict[serial_number]);
                }

                // The scan settings are pushed to the handle before the config is written, so the
                // device runs with the settings being saved.
                UpdateLDScanSettings();

                //Write settings to config
                MeasureProSetting.WriteConfigFileNewVersion();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        ///<summary>
        ///    The update average filter based on scan resolution.
        ///</summary>
        private void UpdateAverageFilterBasedOnScanResolution()
        {
            try
            {
                // The selected index is cast straight to the enum. The combo box order must
                // therefore match the declaration order of LadarGuiSettings.ScanResolution.
                LADARSettings.LDScanResolutionSettings =
                ladarHandle.LadarGUISettings.scan_resolution =
                    (LadarGuiSettings.ScanResolution) ScanResolutioncomboBoxSelectedIndex;
                // The default averaging size grows as resolution drops: High 5, Medium 10, Low 20,
                // Paranoid 60. Any other value falls back to 5.
                switch (LADARSettings.LDScanResolutionSettings)
                {
                    case LadarGuiSettings.ScanResolution.Level1:
                        LRGroupAVerageValue = 5;
                        break;
                    case LadarGuiSettings.ScanResolution.Level2:
                        LRGroupAVerageValue = 10;
                        break;
                    case LadarGuiSettings.ScanResolution.Level3:
                        LRGroupAVerageValue = 20;
                        break;
                    case LadarGuiSettings.ScanResolution.Level4:
                        LRGroupAVerageValue = 60;
                        break;
                    default:
                        LRGroupAVerageValue = 5;
                        break;
                }
            }
            catch (Exception) { }
        }

        private void LDLoadI360PRMCommandFunc()
        {
            try
            {
                // The dialog result is passed straight to the reader. A cancelled dialog is
                // handled through the reader's return code.
                var fileLocation = CFileHandle.OpenFileDialogGetFullFileLocation(
                    "MeasurePro Ladar LT Accessory IFC PRM file",
                    "MeasurePro IFC PRM File (.prm)|*.prm",
                    true);
                // The return codes map as follows: -1 means the file is missing or unreadable, -2
                // means a bad format, -3 means the required devices are not connected, and -4
                // means the file belongs to another device. Other values show no message.
                var result = ladarHandle.ReadLD2LTaccessoryTransformationMatrixFile(fileLocation);

                if (result == -1)
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpFileNotFoundOrNotAccessible,
                        Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (result == -2)
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpInvalidFileFormat,
                        Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (result == -3)
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpPleaseConnectLADARAndRadianWithI360,
                        Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else if (result == -4)
                {
                    MeasureProUtilities.DisplayMessageBox(
                        MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpPleaseSelectCorrectPRMfileThePRMFileShouldHaveBeenCreatedUsingTheSameI360,
                        Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     Gets the tracker DRO.
        /// </summary>
        [field: NonSerialized]
        public Views.DROGrid TrackerDRO { get; private set; }

        /// <summary>
        ///     Gets or sets the simulated current position of device.
        /// </summary>
        [field: NonSerialized]
        public Point3D SimulatedCurrentPositionOfDevice { get; set; } = new Point3D();

        /// <summary>
        ///     Gets or sets the ld laser vis hidden due to distance error.
        /// </summary>
        [field: NonSerialized]
        private bool LDLaserVizHiddenDueToDistanceError { get; set; }

        /// <summary>
        ///     Gets or sets the ld laser and azel simulation update rate.
        /// </summary>
        [field: NonSerialized]
        private int LDLaserAndAZELSimulationUpdateRate { get; set; } = 3;

        /// <summary>
        ///     Occurs when property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     The raised property changed.
        /// </summary>
        /// <param name="propertyName">
        ///     The property name.
        /// </param>
        protected void RaisedPropertyChanged(string propertyName)
        {
            // The handler is read twice. A handler removed on another thread between the check and
            // the call could leave it null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///     The update laser radar real time info.
        /// </summary>
        /// <param name="rTData">
        ///     The r t data.
        /// </param>
        public void UpdateLADARRealTimeInfo(LADARRealTimeDataForDisplay rTData)
        {
            try
            {
                var str = "F";
                // The format is built from the display precision. A precision of 3 gives "F3", so
                // a body temperature of 22.5 is shown as "22.500".
                var formatString = str + MeasureProSetting.MPSettings.DisplayPrecision;
                // In simulation mode the position is shown untransformed, no validity check is
                // made, and the az/el display is fed az/el instead of encoder values.
                if (!MainWindowM.SimulationModeON)
                {
                    TimeStampText = rTData.timestamp.ToString();
                    if (rTData.distance_valid)
                    {
                        // The colour is compared first so that PropertyChanged fires only on a
                        // valid/invalid transition, not on every sample.
                        if (TrackerGridFontColor != "DarkGreen") TrackerGridFontColor = "DarkGreen";

                        if ((int) MeasureProSetting.MPSettings.CoordinateSystem == (int) API.Globals.CoordinateSystem.Cartesian)
                        {
                            // The raw x, y, z are taken out of the device frame through the
                            // inverse of its frame, placed in the active device position, and then
                            // expressed in the frame chosen in the frame selector. This order
                            // matters: it is device frame to world to selected frame.
                            var t = new Point3D(rTData.x, rTData.y, rTData.z);
                            t.ConvertToCoord(ladarHandle.CoordinateFrame.GetInverse4d());
                            t.ConvertToFrame(mainWindowM.TreeModel.GetActiveFrameInActiveDevicePosition());
                            t.ConvertToCoord(mainWindowM.TreeModel.GetCoordinateFrame(CoordFrameName));

                            DROXAxis = LrXText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(t.X);
                            DROYAxis = LrYText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(t.Y);
                            DROZAxis = LrZText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(t.Z);
                            LrAzText = UnitsConverter.ConvertToSelectedAngleUnitAndToString(rTData.az);
                            LrElText = UnitsConverter.ConvertToSelectedAngleUnitAndToString(rTData.el);
                            LrDistText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(rTData.distance);
                        }
                        else
                        {
                            // In the spherical system the DRO shows az, el and distance. X, Y and
                            // Z text keep their last values.
                            DROXAxis = LrAzText = UnitsConverter.ConvertToSelectedAngleUnitAndToString(rTData.az);
                            DROYAxis = LrElText = UnitsConverter.ConvertToSelectedAngleUnitAndToString(rTData.el);
                            DROZAxis = LrDistText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(rTData.distance);
                        }

                        // The flag records that the line was hidden by an invalid-distance sample.
                        // The first valid sample passes the current flag (true) to show it again,
                        // then clears the flag so the show call is made only once per recovery.
                        if (LDLaserVizHiddenDueToDistanceError)
                        {
                            VisualizeUtilities.ShowOrHideLaserLineDisplay(LDLaserVizHiddenDueToDistanceError,
                                ladarHandle.DisplayName);
                            LDLaserVizHiddenDueToDistanceError = false;
                        }
                    }
                    else
                    {
                        if (TrackerGridFontColor != "Brown") TrackerGridFontColor = "Brown";

                        DROXAxis = "-----";
                        DROYAxis = "-----";
                        DROZAxis = "-----";
                        // The coordinates are zeroed so that nothing later in this call uses a
                        // position from an invalid reading.
                        rTData.x = 0;
                        rTData.y = 0;
                        rTData.z = 0;
                        // The line is hidden once, on the first invalid sample. The flag then
                        // blocks repeated hide calls until a valid distance arrives.
                        if (!LDLaserVizHiddenDueToDistanceError)
                        {
                            VisualizeUtilities.UpdateLaserLineDisplay(ladarHandle.DisplayName,
                                new HPS.Point(0.0f, 0.0f, 0.0f), LDLaserVizHiddenDueToDistanceError);
                            LDLaserVizHiddenDueToDistanceError = true;
                        }
                    }

                    // The laser line and az/el display are refreshed only on every third sample to
                    // limit redraw load. The counter starts at 3, so the first sample is drawn;
                    // samples 4 and 5 are skipped and sample 6 is drawn. After int.MaxValue the
                    // increment wraps to a negative number. Multiples of 3 still give a remainder
                    // of 0, so the cadence continues.
                    if (LDLaserAndAZELSimulationUpdateRate % 3 == 0)
                    {
                        // While the line is hidden for an invalid distance, it is not moved. The
                        // zeroed coordinates set in the invalid branch therefore never reach the
                        // display.
                        if (!LDLaserVizHiddenDueToDistanceError)
                            VisualizeUtilities.UpdateLaserLineDisplay(ladarHandle.DisplayName,
                                new HPS.Point((float) rTData.x,
                                    (float) rTData.y, (float) rTData.z), true);

                        // A sample counter above 3 is drawn on every third call, including the
                        // first call after construction, since the counter starts at 3 and 3 % 3
                        // == 0.
                        VisualizeUtilities.SimulateInstrumentAzElDisplay(ladarHandle.DisplayName, new HPS.Vector(
                            (float) rTData.encoder_az,
                            (float) rTData.encoder_el, 0));
                    }

                    LDLaserAndAZELSimulationUpdateRate++;

                    LrBodyTempText = rTData.body_temp.ToString(formatString);
                    LrEncoderAzText = rTData.encoder_az.ToString(formatString);
                    LrEncoderElText = rTData.encoder_el.ToString(formatString);
                    LrLevelText = rTData.level_1.ToString(formatString);
                }
                else
                {
                    SimulatedCurrentPositionOfDevice =
                        new Point3D(rTData.x, rTData.y, rTData.z);

                    LrXText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(rTData.x);
                    LrYText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(rTData.y);
                    LrZText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(rTData.z);
                    LrAzText = UnitsConverter.ConvertToSelectedAngleUnitAndToString(rTData.az);
                    LrElText = UnitsConverter.ConvertToSelectedAngleUnitAndToString(rTData.el);
                    LrDistText = UnitsConverter.ConvertToSelectedLengthUnitAndToString(rTData.distance);
                    if ((int) MeasureProSetting.MPSettings.CoordinateSystem == (int) API.Globals.CoordinateSystem.Cartesian)
                    {
                        DROXAxis = LrXText;
                        DROYAxis = LrYText;
                        DROZAxis = LrZText;

                    }
                    else
                    {
                        DROXAxis = LrAzText;
                        DROYAxis = LrElText;
                        DROZAxis = LrDistText;
                    }

                    if (LDLaserAndAZELSimulationUpdateRate % 3 == 0)
                    {
                        VisualizeUtilities.UpdateLaserLineDisplay(ladarHandle.DisplayName,
                            new HPS.Point((float) rTData.x, (float) rTData.y,
                                (float) rTData.z), true);
                        VisualizeUtilities.SimulateInstrumentAzElDisplay(ladarHandle.DisplayName, new HPS.Vector(
                            (float) rTData.az, (float) rTData.el, 0));
                    }

                    LDLaserAndAZELSimulationUpdateRate++;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     The update ld scan settings.
        /// </summary>
        private void UpdateLDScanSettings()
        {
            try
            {
                ladarHandle.scanSettings.temporal_group_average_size =
                    LADARSettings.LDGroupAVerageValueSettings;
                ladarHandle.scanSettings.color_point_cloud = LADARSettings.LDAcquireColorSettings ? (byte) 1 : (byte) 0;
                ladarHandle.scanSettings.apply_area_filter =
                    LADARSettings.LDUseAreaFilter ? (byte) 1 : (byte) 0;
                ladarHandle.scanSettings.area_filter_settings.number_of_nearest_neighbors_points =
                    LADARSettings.LDNumNNPointsSettings;
                ladarHandle.scanSettings.area_filter_settings.point_density_scale =
                    LADARSettings.LDPointDensityScaleSettings;
                ladarHandle.scanSettings.area_filter_settings
                        .simplification_and_regularization_pointcloud_retain_percentage =
                    LADARSettings.LDPCRetainPercentageSettings;
                ladarHandle.scanSettings.area_filter_settings.simplification_and_regularization_iteration_count =
                    LADARSettings.LDIterationCountSettings;
                // The tool ball parameters are also set here, because the property setters skip
                // unchanged values and would not push them.
                ladarHandle.ScanParamsToolBall.radius = LADARSettings.LDToolBallScanRadiusSettings;
                ladarHandle.ScanParamsToolBall.line_spacing =
                    LADARSettings.LDToolBallScanResolutionSettings;

                ladarHandle.UpdateLRGuiSettigs();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #region Properties

        /// <summary>
        ///     Gets or sets the time stamp text.
        /// </summary>
        public string TimeStampText
        {
            get
            {
                return _TimeStampText;
            }

            set
            {
                _TimeStampText = value;
                RaisedPropertyChanged("TimeStampText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr x text.
        /// </summary>
        public string LrXText
        {
            get
            {
                return _LrXText;
            }

            set
            {
                _LrXText = value;
                RaisedPropertyChanged("LrXText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr y text.
        /// </summary>
        public string LrYText
        {
            get
            {
                return _LrYText;
            }

            set
            {
                _LrYText = value;
                RaisedPropertyChanged("LrYText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr z text.
        /// </summary>
        public string LrZText
        {
            get
            {
                return _LrZText;
            }

            set
            {
                _LrZText = value;
                RaisedPropertyChanged("LrZText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr az text.
        /// </summary>
        public string LrAzText
        {
            get
            {
                return _LrAzText;
            }

            set
            {
                _LrAzText = value;
                RaisedPropertyChanged("LrAzText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr el text.
        /// </summary>
        public string LrElText
        {
            get
            {
                return _LrElText;
            }

            set
            {
                _LrElText = value;
                RaisedPropertyChanged("LrElText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr dist text.
        /// </summary>
        public string LrDistText
        {
            get
            {
                return _LrDistText;
            }

            set
            {
                _LrDistText = value;
                RaisedPropertyChanged("LrDistText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr level text.
        /// </summary>
        public string LrLevelText
        {
            get
            {
                return _LrLevelText;
            }

            set
            {
                _LrLevelText = value;
                RaisedPropertyChanged("LrLevelText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr snr text.
        /// </summary>
        public string LrSnrText
        {
            get
            {
                return _LrSnrText;
            }

            set
            {
                _LrSnrText = value;
                RaisedPropertyChanged("LrSnrText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr optical switch text.
        /// </summary>
        public string LrOpticalSwitchText
        {
            get
            {
                return _LrOpticalSwitchText;
            }

            set
            {
                _LrOpticalSwitchText = value;
                RaisedPropertyChanged("LrOpticalSwitchText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr encoder az text.
        /// </summary>
        public string LrEncoderAzText
        {
            get
            {
                return _LrEncoderAzText;
            }

            set
            {
                _LrEncoderAzText = value;
                RaisedPropertyChanged("LrEncoderAzText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr encoder el text.
        /// </summary>
        public string LrEncoderElText
        {
            get
            {
                return _LrEncoderElText;
            }

            set
            {
                _LrEncoderElText = value;
                RaisedPropertyChanged("LrEncoderElText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr body temp text.
        /// </summary>
        public string LrBodyTempText
        {
            get
            {
                return _LrBodyTempText;
            }

            set
            {
                _LrBodyTempText = value;
                RaisedPropertyChanged("LrBodyTempText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr air temp text.
        /// </summary>
        public string LrAirTempText
        {
            get
            {
                return _LrAirTempText;
            }

            set
            {
                _LrAirTempText = value;
                RaisedPropertyChanged("LrAirTempText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr air pressure text.
        /// </summary>
        public string LrAirPressureText
        {
            get
            {
                return _LrAirPressureText;
            }

            set
            {
                _LrAirPressureText = value;
                RaisedPropertyChanged("LrAirPressureText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr air humidity text.
        /// </summary>
        public string LrAirHumidityText
        {
            get
            {
                return _LrAirHumidityText;
            }

            set
            {
                _LrAirHumidityText = value;
                RaisedPropertyChanged("LrAirHumidityText");
            }
        }

        /// <summary>
        ///     Gets or sets the lr mat temp 1 text.
        /// </summary>
        public string LrMatTemp1Text
        {
            get
            {
                return _LrMatTemp1Text;
            }

            set
            {
                _LrMatTemp1Text = value;
                RaisedPropertyChanged("LrMatTemp1Text");
            }
        }

        /// <summary>
        ///     Gets or sets the lr mat temp 2 text.
        /// </summary>
        public string LrMatTemp2Text
        {
            get
            {
                return _LrMatTemp2Text;
            }

            set
            {
                _LrMatTemp2Text = value;
                RaisedPropertyChanged("LrMatTemp2Text");
            }
        }

        /// <summary>
        ///     Gets or sets the lr mat temp 3 text.
        /// </summary>
        public string LrMatTemp3Text
        {
            get
            {
                return _LrMatTemp3Text;
            }

            set
            {
                _LrMatTemp3Text = value;
                RaisedPropertyChanged("LrMatTemp3Text");
            }
        }

        /// <summary>
        ///     Gets or sets the lr dist bar.
        /// </summary>
        public float LrDistBar
        {
            get
            {
                return _LrDistBar;
            }

            set
            {
                _LrDistBar = value;
                RaisedPropertyChanged("LrDistBar");
            }
        }

        /// <summary>
        ///     Gets or sets the frame selection visibility.
        /// </summary>
        public Visibility FrameSelectionVisibility
        {
            get
            {
                return _FrameSelectionVisibility;
            }

            set
            {
                _FrameSelectionVisibility = value;
                RaisedPropertyChanged("FrameSelectionVisibility");
            }
        }

        /// <summary>
        ///     Gets or sets the coord frames list.
        /// </summary>
        public ObservableCollection<string> CoordFramesList
        {
            get
            {
                return _CoordFramesList;
            }

            set
            {
                _CoordFramesList = value;
                RaisedPropertyChanged("CoordFramesList");
            }
        }

        /// <summary>
        ///     Gets or sets the coord frame name.
        /// </summary>
        public string CoordFrameName
        {
            get
            {
                return _CoordFrameName;
            }

            set
            {
                _CoordFrameName = value;
                RaisedPropertyChanged("CoordFrameName");
            }
        }

        /// <summary>
        ///     Gets or sets the lr x label.
        /// </summary>
        public string LrXLabel
        {
            get
            {
                return _LrXLabel;
            }

            set
            {
                _LrXLabel = value;
                RaisedPropertyChanged("LrXLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr y label.
        /// </summary>
        public string LrYLabel
        {
            get
            {
                return _LrYLabel;
            }

            set
            {
                _LrYLabel = value;
                RaisedPropertyChanged("LrYLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr z label.
        /// </summary>
        public string LrZLabel
        {
            get
            {
                return _LrZLabel;
            }

            set
            {
                _LrZLabel = value;
                RaisedPropertyChanged("LrZLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr az label.
        /// </summary>
        public string LrAzLabel
        {
            get
            {
                return _LrAzLabel;
            }

            set
            {
                _LrAzLabel = value;
                RaisedPropertyChanged("LrAzLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr el label.
        /// </summary>
        public string LrElLabel
        {
            get
            {
                return _LrElLabel;
            }

            set
            {
                _LrElLabel = value;
                RaisedPropertyChanged("LrElLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr dist label.
        /// </summary>
        public string LrDistLabel
        {
            get
            {
                return _LrDistLabel;
            }

            set
            {
                _LrDistLabel = value;
                RaisedPropertyChanged("LrDistLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr encoder az label.
        /// </summary>
        public string LrEncoderAzLabel
        {
            get
            {
                return _LrEncoderAzLabel;
            }

            set
            {
                _LrEncoderAzLabel = value;
                RaisedPropertyChanged("LrEncoderAzLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr encoder el label.
        /// </summary>
        public string LrEncoderElLabel
        {
            get
            {
                return _LrEncoderElLabel;
            }

            set
            {
                _LrEncoderElLabel = value;
                RaisedPropertyChanged("LrEncoderElLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr body temp label.
        /// </summary>
        public string LrBodyTempLabel
        {
            get
            {
                return _LrBodyTempLabel;
            }

            set
            {
                _LrBodyTempLabel = value;
                RaisedPropertyChanged("LrBodyTempLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr air temp label.
        /// </summary>
        public string LrAirTempLabel
        {
            get
            {
                return _LrAirTempLabel;
            }

            set
            {
                _LrAirTempLabel = value;
                RaisedPropertyChanged("LrAirTempLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr mat temp 1 label.
        /// </summary>
        public string LrMatTemp1Label
        {
            get
            {
                return _LrMatTemp1Label;
            }

            set
            {
                _LrMatTemp1Label = value;
                RaisedPropertyChanged("LrMatTemp1Label");
            }
        }

        /// <summary>
        ///     Gets or sets the lr mat temp 2 label.
        /// </summary>
        public string LrMatTemp2Label
        {
            get
            {
                return _LrMatTemp2Label;
            }

            set
            {
                _LrMatTemp2Label = value;
                RaisedPropertyChanged("LrMatTemp2Label");
            }
        }

        /// <summary>
        ///     Gets or sets the lr mat temp 3 label.
        /// </summary>
        public string LrMatTemp3Label
        {
            get
            {
                return _LrMatTemp3Label;
            }

            set
            {
                _LrMatTemp3Label = value;
                RaisedPropertyChanged("LrMatTemp3Label");
            }
        }

        /// <summary>
        ///     Gets or sets the lr st air temp.
        /// </summary>
        public float LRSetAirTemp
        {
            get
            {
                return _LRSetAirTemp;
            }

            set
            {
                // Zero and negative values are ignored. The change is raised anyway so the view
                // redisplays the kept value. The same applies to pressure and humidity below.
                if (value > 0)
                {
                    _LRSetAirTemp = value;
                }

                RaisedPropertyChanged("LRSetAirTemp");
            }
        }

        /// <summary>
        ///     Gets or sets the lr st air pressure.
        /// </summary>
        public float LRSetAirPressure
        {
            get
            {
                return _LRSetAirPressure;
            }

            set
            {
                if (value > 0)
                {
                    _LRSetAirPressure = value;
                }

                RaisedPropertyChanged("LRSetAirPressure");
            }
        }

        /// <summary>
        ///     Gets or sets the lr st air humidity.
        /// </summary>
        public float LRSetAirHumidity
        {
            get
            {
                return _LRSetAirHumidity;
            }

            set
            {
                if (value > 0)
                {
                    _LRSetAirHumidity = value;
                }

                RaisedPropertyChanged("LRSetAirHumidity");
            }
        }

        /// <summary>
        ///     Gets or sets the lr tool ball radius value.
        /// </summary>
        public float LRToolBallRadiusValue
        {
            get
            {
                return _LRToolBallRadiusValue;
            }

            set
            {
                // An equal value returns without raising, to avoid pushing the same radius to the
                // handle again. Values that are zero or negative are dropped but still raised.
                if (_LRToolBallRadiusValue == value)
                {
                    return;
                }

                if (value > 0)
                {
                    _LRToolBallRadiusValue = value;
                    // The handle's tool ball scan parameters are updated immediately, not only on
                    // OK in the settings window.
                    ladarHandle.ScanParamsToolBall.radius = value;
                }

                RaisedPropertyChanged("LRToolBallRadiusValue");
            }
        }

        /// <summary>
        ///     Gets or sets the lr tool ball line spacing value.
        /// </summary>
        public float LRToolBallLineSpacingValue
        {
            get
            {
                return _LRToolBallLineSpacingValue;
            }

            set
            {
                if (_LRToolBallLineSpacingValue == value)
                {
                    return;
                }

                if (value > 0)
                {
                    _LRToolBallLineSpacingValue = value;
                    // As with the radius, a positive spacing goes straight to the handle's tool
                    // ball scan parameters.
                    ladarHandle.ScanParamsToolBall.line_spacing = value;
                }

                RaisedPropertyChanged("LRToolBallLineSpacingValue");
            }
        }

        /// <summary>
        ///     Gets or sets the ld minimum distance value.
        /// </summary>
        public float LDMinimumDistanceValue
        {
            get
            {
                return _LDMinimumDistanceValue;
            }

            set
            {
                if (_LDMinimumDistanceValue == value) return;

                _LDMinimumDistanceValue = value;
                RaisedPropertyChanged("LDMinimumDistanceValue");
            }
        }

        /// <summary>
        ///     Gets or sets the ld maximum distance value.
        /// </summary>
        public float LDMaximumDistanceValue
        {
            get
            {
                return _LDMaximumDistanceValue;
            }

            set
            {
                if (_LDMaximumDistanceValue == value) return;

                _LDMaximumDistanceValue = value;
                RaisedPropertyChanged("LDMaximumDistanceValue");
            }
        }

        /// <summary>
        ///     Gets or sets the ld incidence angle limit for cad.
        /// </summary>
        public double LDIncidenceAngleLimitForCAD
        {
            get
            {
                return _LDIncidenceAngleLimitForCAD;
            }

            set
            {
                if (_LDIncidenceAngleLimitForCAD == value) return;

                _LDIncidenceAngleLimitForCAD = value;
                RaisedPropertyChanged("LDIncidenceAngleLimitForCAD");
            }
        }

        /// <summary>
        ///     Gets or sets the lrst air temp label.
        /// </summary>
        public string LRSetLrAirTempLabel
        {
            get
            {
                return _LRSetLrAirTempLabel;
            }

            set
            {
                _LRSetLrAirTempLabel = value;
                RaisedPropertyChanged("LRSetLrAirTempLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lrtool ball radius label.
        /// </summary>
        public string LRToolBallRadiusLabel
        {
            get
            {
                return _LRToolBallRadiusLabel;
            }

            set
            {
                _LRToolBallRadiusLabel = value;
                RaisedPropertyChanged("LRToolBallRadiusLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lrtool ball line spacing label.
        /// </summary>
        public string LRToolBallLineSpacingLabel
        {
            get
            {
                return _LRToolBallLineSpacingLabel;
            }

            set
            {
                _LRToolBallLineSpacingLabel = value;
                RaisedPropertyChanged("LRToolBallLineSpacingLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the ld minimum distance value label.
        /// </summary>
        public string LDMinimumDistanceValueLabel
        {
            get
            {
                return _LDMinimumDistanceValueLabel;
            }

            set
            {
                _LDMinimumDistanceValueLabel = value;
                RaisedPropertyChanged("LDMinimumDistanceValueLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the ld maximum distance value label.
        /// </summary>
        public string LDMaximumDistanceValueLabel
        {
            get
            {
                return _LDMaximumDistanceValueLabel;
            }

            set
            {
                _LDMaximumDistanceValueLabel = value;
                RaisedPropertyChanged("LDMaximumDistanceValueLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the ld incidence angle limit for cad label.
        /// </summary>
        public string LDIncidenceAngleLimitForCADLabel
        {
            get
            {
                return _LDIncidenceAngleLimitForCADLabel;
            }

            set
            {
                _LDIncidenceAngleLimitForCADLabel = value;
                RaisedPropertyChanged("LDIncidenceAngleLimitForCADLabel");
            }
        }


        /// <summary>
        ///     Gets or sets a value indicating whether plane mode top left ref pt selected.
        /// </summary>
        public bool PlaneModeTopLeftRefPtSelected
        {
            get
            {
                return _PlaneModeTopLeftRefPtSelected;
            }

            set
            {
                _PlaneModeTopLeftRefPtSelected = value;
                RaisedPropertyChanged("PlaneModeTopLeftRefPtSelected");
                // Only selecting a point sets the text. Clearing a selection leaves the text of
                // the last selected point.
                if (value)
                {
                    RefPtPositionText = "TOP LEFT Corner";
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether plane mode top right ref pt selected.
        /// </summary>
        public bool PlaneModeTopRightRefPtSelected
        {
            get
            {
                return _PlaneModeTopRightRefPtSelected;
            }

            set
            {
                _PlaneModeTopRightRefPtSelected = value;
                RaisedPropertyChanged("PlaneModeTopRightRefPtSelected");
                if (value)
                {
                    RefPtPositionText = "TOP RIGHT Corner";
                }
            }
        }


        /// <summary>
        ///     Gets or sets a value indicating whether plane mode middle ref pt selected.
        /// </summary>
        public bool PlaneModeMiddleRefPtSelected
        {
            get
            {
                return _PlaneModeMiddleRefPtSelected;
            }

            set
            {
                _PlaneModeMiddleRefPtSelected = value;
                RaisedPropertyChanged("PlaneModeMiddleRefPtSelected");
                if (value)
                {
                    RefPtPositionText = "CENTER Point";
                }
            }
        }


        /// <summary>
        ///     Gets or sets a value indicating whether plane mode bottom left ref pt selected.
        /// </summary>
        public bool PlaneModeBottomLeftRefPtSelected
        {
            get
            {
                return _PlaneModeBottomLeftRefPtSelected;
            }

            set
            {
                _PlaneModeBottomLeftRefPtSelected = value;
                RaisedPropertyChanged("PlaneModeBottomLeftRefPtSelected");
                if (value)
                {
                    RefPtPositionText = "BOTTOM LEFT Corner";
                }
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether plane mode bottom right ref pt selected.
        /// </summary>
        public bool PlaneModeBottomRightRefPtSelected
        {
            get
            {
                return _PlaneModeBottomRightRefPtSelected;
            }

            set
            {
                _PlaneModeBottomRightRefPtSelected = value;
                RaisedPropertyChanged("PlaneModeBottomRightRefPtSelected");
                if (value)
                {
                    RefPtPositionText = "BOTTOM RIGHT Corner";
                }
            }
        }

        /// <summary>
        ///     Gets or sets the plane estimation visibility.
        /// </summary>
        public Visibility PlaneEstimationVisibility
        {
            get
            {
                return _PlaneEstimationVisibility;
            }

            set
            {
                _PlaneEstimationVisibility = value;
                RaisedPropertyChanged("PlaneEstimationVisibility");
            }
        }

        /// <summary>
        ///     Gets or sets the plane summary visibility.
        /// </summary>
        public Visibility PlaneSummaryVisibility
        {
            get
            {
                return _PlaneSummaryVisibility;
            }

            set
            {
                _PlaneSummaryVisibility = value;
                RaisedPropertyChanged("PlaneSummaryVisibility");
            }
        }

        /// <summary>
        ///     Gets or sets the plane estimation animation visibility.
        /// </summary>
        public Visibility PlaneEstimationAnimationVisibility
        {
            get
            {
                return _PlaneEstimationAnimationVisibility;
            }

            set
            {
                _PlaneEstimationAnimationVisibility = value;
                RaisedPropertyChanged("PlaneEstimationAnimationVisibility");
            }
        }

        /// <summary>
        ///     Gets or sets the plane estimation message.
        /// </summary>
        public string PlaneEstimationMessage
        {
            get
            {
                return _PlaneEstimationMessage;
            }

            set
            {
                _PlaneEstimationMessage = value;
                RaisedPropertyChanged("PlaneEstimationMessage");
            }
        }


        /// <summary>
        ///     Gets or sets the ref pt position text.
        /// </summary>
        public string RefPtPositionText
        {
            get
            {
                return _RefPtPositionText;
            }

            set
            {
                _RefPtPositionText = value;
                RaisedPropertyChanged("RefPtPositionText");
            }
        }


        /// <summary>
        ///     Gets or sets the lr jog by value.
        /// </summary>
        public int LrJogByValue
        {
            get
            {
                return _LrJogByValue;
            }

            set
            {
                _LrJogByValue = value;
                RaisedPropertyChanged("LrJogByValue");
            }
        }

        /// <summary>
        ///     Gets or sets the lr jog to value az.
        /// </summary>
        public string LrJogToValueAz
        {
            get
            {
                return _LrJogToValueAz;
            }

            set
            {
                _LrJogToValueAz = value;
                RaisedPropertyChanged("LrJogToValueAz");
            }
        }

        /// <summary>
        ///     Gets or sets the lr jog to value el.
        /// </summary>
        public string LrJogToValueEl
        {
            get
            {
                return _LrJogToValueEl;
            }

            set
            {
                _LrJogToValueEl = value;
                RaisedPropertyChanged("LrJogToValueEl");
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane scan resolution.
        /// </summary>
        public float LrPlaneScanResolution
        {
            get
            {
                return _LrPlaneScanResolution;
            }

            set
            {
                _LrPlaneScanResolution = value;
                RaisedPropertyChanged("LrPlaneScanResolution");
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane scan height.
        /// </summary>
        public int LrPlaneScanHeight
        {
            get
            {
                return _LrPlaneScanHeight;
            }

            set
            {
                _LrPlaneScanHeight = value;
                RaisedPropertyChanged("LrPlaneScanHeight");
                // The area text is refreshed only when both sizes are positive. For example, width
                // 100 and height 50 give "100 x 50". A zero size leaves the previous text.
                if (value > 0 && LrPlaneScanWidth > 0)
                {
                    LrPlaneScanArea = LrPlaneScanWidth + " x " + value;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane scan width.
        /// </summary>
        public int LrPlaneScanWidth
        {
            get
            {
                return _LrPlaneScanWidth;
            }

            set
            {
                _LrPlaneScanWidth = value;
                RaisedPropertyChanged("LrPlaneScanWidth");

                if (value > 0 && LrPlaneScanHeight > 0)
                {
                    LrPlaneScanArea = value + " x " + LrPlaneScanHeight;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane scan angle.
        /// </summary>
        public int LrPlaneScanAngle
        {
            get
            {
                return _LrPlaneScanAngle;
            }

            set
            {
                _LrPlaneScanAngle = value;
                RaisedPropertyChanged("LrPlaneScanAngle");
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane scan area.
        /// </summary>
        public string LrPlaneScanArea
        {
            get
            {
                return _LrPlaneScanArea;
            }

            set
            {
                _LrPlaneScanArea = value;
                RaisedPropertyChanged("LrPlaneScanArea");
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane scan point num.
        /// </summary>
        public string LrPlaneScanPointNum
        {
            get
            {
                return _LrPlaneScanPointNum;
            }

            set
            {
                _LrPlaneScanPointNum = value;
                RaisedPropertyChanged("LrPlaneScanPointNum");
            }
        }

        /// <summary>
        ///     Gets or sets the lr idle background.
        /// </summary>
        public string LrIdleBackground
        {
            get
            {
                return _LrIdleBackground;
            }

            set
            {
                _LrIdleBackground = value;
                RaisedPropertyChanged("LrIdleBackground");
            }
        }

        /// <summary>
        ///     Gets or sets the lr servo background.
        /// </summary>
        public string LrServoBackground
        {
            get
            {
                return _LrServoBackground;
            }

            set
            {
                _LrServoBackground = value;
                RaisedPropertyChanged("LrServoBackground");
            }
        }

        /// <summary>
        ///     Gets or sets the lr index search background.
        /// </summary>
        public string LrIndexSearchBackground
        {
            get
            {
                return _LrIndexSearchBackground;
            }

            set
            {
                _LrIndexSearchBackground = value;
                RaisedPropertyChanged("LrIndexSearchBackground");
            }
        }

        /// <summary>
        ///     Gets or sets the lr scanning background.
        /// </summary>
        public string LrScanningBackground
        {
            get
            {
                return _LrScanningBackground;
            }

            set
            {
                _LrScanningBackground = value;
                RaisedPropertyChanged("LrScanningBackground");
            }
        }

        /// <summary>
        ///     Gets or sets the lr plane step index.
        /// </summary>
        public int LrPlaneStepIndex
        {
            get
            {
                return _LrPlaneStepIndex;
            }

            set
            {
                _LrPlaneStepIndex = value;
                RaisedPropertyChanged("LrPlaneStepIndex");
            }
        }

        /// <summary>
        ///     Gets or sets the lr flash light.
        /// </summary>
        public bool LRFlashLight
        {
            get
            {
                return _LRFlashLight;
            }

            set
            {
                _LRFlashLight = value;
                // This drives the device at once and raises no PropertyChanged, so a view bound to
                // it is not told of changes made from code.
                ladarHandle.FlashLightControl(_LRFlashLight);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether lr go back after home.
        /// </summary>
        public bool LRGoBackAfterHome
        {
            get
            {
                return _LRGoBackAfterHome;
            }

            set
            {
                _LRGoBackAfterHome = value;
                RaisedPropertyChanged("LRGoBackAfterHome");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether lr auto fit sphere after tool ball.
        /// </summary>
        public bool LRAutoFitSphereAfterToolBall
        {
            get
            {
                return _LRAutoFitSphereAfterToolBall;
            }

            set
            {
                _LRAutoFitSphereAfterToolBall = value;
                RaisedPropertyChanged("LRAutoFitSphereAfterToolBall");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether lr enable disable area filter.
        /// </summary>
        public bool LREnableDisableAreaFilter
        {
            get
            {
                return _LREnableDisableAreaFilter;
            }

            set
            {
                _LREnableDisableAreaFilter = value;
                RaisedPropertyChanged("LREnableDisableAreaFilter");
            }
        }

        /// <summary>
        ///     Gets or sets the lr group a verage value.
        /// </summary>
        public int LRGroupAVerageValue
        {
            get
            {
                return _LRGroupAVerageValue;
            }

            set
            {
                // Only 0 to 99 is accepted. Other values are ignored, but the change is still
                // raised so a bound control snaps back to the kept value.
                if (value >= 0 && value < 100)
                {
                    _LRGroupAVerageValue = value;
                }

                RaisedPropertyChanged("LRGroupAVerageValue");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether lr acquire color value.
        /// </summary>
        public bool LRAcquireColorValue
        {
            get
            {
                return _LRAcquireColorValue;
            }

            set
            {
                _LRAcquireColorValue = value;
                RaisedPropertyChanged("LRAcquireColorValue");
            }
        }


        /// <summary>
        ///     Gets or sets the lr set point x.
        /// </summary>
        public float LrSetPointX
        {
            get
            {
                return _LrSetPointX;
            }

            set
            {
                _LrSetPointX = value;
                RaisedPropertyChanged("LrSetPointX");
            }
        }

        /// <summary>
        ///     Gets or sets the lr set point y.
        /// </summary>
        public float LrSetPointY
        {
            get
            {
                return _LrSetPointY;
            }

            set
            {
                _LrSetPointY = value;
                RaisedPropertyChanged("LrSetPointY");
            }
        }

        /// <summary>
        ///     Gets or sets the lr set point z.
        /// </summary>
        public float LrSetPointZ
        {
            get
            {
                return _LrSetPointZ;
            }

            set
            {
                _LrSetPointZ = value;
                RaisedPropertyChanged("LrSetPointZ");
            }
        }

        /// <summary>
        ///     Gets or sets the lr set point x label.
        /// </summary>
        public string LrSetPointXLabel
        {
            get
            {
                return _LrSetPointXLabel;
            }

            set
            {
                _LrSetPointXLabel = value;
                RaisedPropertyChanged("LrSetPointXLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr set point y label.
        /// </summary>
        public string LrSetPointYLabel
        {
            get
            {
                return _LrSetPointYLabel;
            }

            set
            {
                _LrSetPointYLabel = value;
                RaisedPropertyChanged("LrSetPointYLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr set point z label.
        /// </summary>
        public string LrSetPointZLabel
        {
            get
            {
                return _LrSetPointZLabel;
            }

            set
            {
                _LrSetPointZLabel = value;
                RaisedPropertyChanged("LrSetPointZLabel");
            }
        }

        /// <summary>
        ///     Gets or sets the lr num nn points.
        /// </summary>
        public uint LRNumNNPoints
        {
            get
            {
                return _LRNumNNPoints;
            }

            set
            {
                _LRNumNNPoints = value;
                RaisedPropertyChanged("LRNumNNPoints");
            }
        }

        /// <summary>
        ///     Gets or sets the lr point density scale.
        /// </summary>
        public float LRPointDensityScale
        {
            get
            {
                return _LRPointDensityScale;
            }

            set
            {
                _LRPointDensityScale = value;
                RaisedPropertyChanged("LRPointDensityScale");
            }
        }

        /// <summary>
        ///     Gets or sets the lrpc retain percentage.
        /// </summary>
        public float LRPCRetainPercentage
        {
            get
            {
                return _LRPCRetainPercentage;
            }

            set
            {
                _LRPCRetainPercentage = value;
                RaisedPropertyChanged("LRPCRetainPercentage");
            }
        }

        /// <summary>
        ///     Gets or sets the lr iteration count.
        /// </summary>
        public uint LRIterationCount
        {
            get
            {
                return _LRIterationCount;
            }

            set
            {
                _LRIterationCount = value;
                RaisedPropertyChanged("LRIterationCount");
            }
        }

        /// <summary>
        ///     Gets the start plane estimation command.
        /// </summary>
        public ICommand StartPlaneEstimationCommand => _StartPlaneEstimationCommand;

        /// <summary>
        ///     Gets the start plane scan command.
        /// </summary>
        public ICommand StartPlaneScanCommand => _StartPlaneScanCommand;

        /// <summary>
        ///     Gets the stop plane scan command.
        /// </summary>
        public ICommand StopPlaneScanCommand => _StopPlaneScanCommand;

        /// <summary>
        ///     Gets the plane scan start over command.
        /// </summary>
        public ICommand PlaneScanStartOverCommand => _PlaneScanStartOverCommand;

        /// <summary>
        ///     Gets the confirm lr plane path command.
        /// </summary>
        public ICommand ConfirmLrPlanePathCommand => _ConfirmLrPlanePathCommand;

        /// <summary>
        ///     Gets the lr jog up.
        /// </summary>
        public ICommand LrJogUp => _LrJogUp;

        /// <summary>
        ///     Gets the lr jog down.
        /// </summary>
        public ICommand LrJogDown => _LrJogDown;

        /// <summary>
        ///     Gets the lr jog left.
        /// </summary>
        public ICommand LrJogLeft => _LrJogLeft;

        /// <summary>
        ///     Gets the lr jog right.
        /// </summary>
        public ICommand LrJogRight => _LrJogRight;

        /// <summary>
        ///     Gets the lr jog to.
        /// </summary>
        public ICommand LrJogTo => _LrJogTo;

        /// <summary>
        ///     Gets the lr set point command.
        /// </summary>
        public ICommand LrSetPointCommand => _LrSetPointCommand;

        /// <summary>
        ///     Gets the lr set weather station command.
        /// </summary>
        public ICommand LrSetWeatherStationCommand => _LrSetWeatherStationCommand;

        /// <summary>
        ///     Gets or sets the lr encoder az.
        /// </summary>
        public float LREncoderAz { get; set; }

        /// <summary>
        ///     Gets or sets the lr encoder el.
        /// </summary>
        public float LREncoderEl { get; set; }

        /// <summary>
        ///     Gets or sets the lr omap ip.
        /// </summary>
        public string LROmapIP
        {
            get
            {
                return _LROmapIP;
            }

            set
            {
                // An invalid address leaves the previous one in place and shows a message. The
                // change is raised in both cases so the field reverts.
                if (MeasureProUtilities.IsStringValidIP(value))
                {
                    _LROmapIP = value;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox("MeasurePro LADAR Settings Handle",
                        "Please enter proper IP (Format: xxx.xxx.xxx.xxx) and try again.",
                        "MeasurePro Error", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }

                RaisedPropertyChanged("LROmapIP");
            }
        }

        /// <summary>
        ///     Gets or sets the scan resolutioncombo box selected index.
        /// </summary>
        public int ScanResolutioncomboBoxSelectedIndex
        {
            get
            {
                return _ScanResolutioncomboBoxSelectedIndex;
            }

            set
            {
                _ScanResolutioncomboBoxSelectedIndex = value;
                // Changing the index also changes LRGroupAVerageValue and writes the resolution
                // into both the settings and the handle, before the index change is announced.
                UpdateAverageFilterBasedOnScanResolution();
                RaisedPropertyChanged("ScanResolutioncomboBoxSelectedIndex");
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether ld park after scan.
        /// </summary>
        public bool LDParkAfterScan
        {
            get
            {
                return _LDParkAfterScan;
            }

            set
            {
                _LDParkAfterScan = value;
                RaisedPropertyChanged("LDParkAfterScan");
            }
        }

        /// <summary>
        ///     Gets the ld load i 360 prm command.
        /// </summary>
        public ICommand LDLoadI360PRMCommand => _LDLoadI360PRMCommand;

        /// <summary>
        ///     Gets or sets the ld single point avg time.
        /// </summary>
        public uint LDSinglePointAvgTime
        {
            get
            {
                return _LDSinglePointAvgTime;
            }

            set
            {
                // Only 1 to 2000 is accepted. A rejected value raises nothing, so a bound text box
                // keeps showing the rejected input until it is refreshed.
                if (value > 0 && value < 2001)
                {
                    _LDSinglePointAvgTime = value;
                    RaisedPropertyChanged("LDSinglePointAvgTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the rectangle stroke brush.
        /// </summary>
        public Brush RectangleStrokeBrush
        {
            // This value is shared through the global display settings. Setting it here changes it
            // for every settings window that reads it.
            get { return MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor; }
            set
            {
                MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;
                RaisedPropertyChanged("RectangleStrokeBrush");
            }
        }

        ///<summary>
        /// Gets or sets the LD Scalebar Calibration Test Nominal length Label
        ///</summary>
        public string LDSBCaliTestNominalLengthLabel
        {
            get
            {
                return _LDSBCaliTestNominalLengthLabel;
            }

            set
            {
                _LDSBCaliTestNominalLengthLabel = value;
                RaisedPropertyChanged("LDSBCaliTestNominalLengthLabel");
            }
        }

        ///<summary>
        /// Gets or sets the LD Scalebar Calibration Test Nominal length Value
        ///</summary>
        public double LDSBCaliTestNominalLengthValue
        {
            get
            {
                return _LDSBCaliTestNominalLengthValue;
            }

            set
            {
                _LDSBCaliTestNominalLengthValue = value;
                RaisedPropertyChanged("LDSBCaliTestNominalLengthValue");
            }
        }

        public bool CalculateGridChecked
        {
            get
            {
                return _CalculateGridChecked;
            }

            set
            {
                _CalculateGridChecked = value;
                RaisedPropertyChanged("CalculateGridChecked");
            }
        }

        public string DROXAxis
        {
            get
            {
                return _DROXAxis;
            }

            set
            {
                _DROXAxis = value;
                RaisedPropertyChanged("DROXAxis");
            }
        }

        public string DROYAxis
        {
            get
            {
                return _DROYAxis;
            }

            set
            {
                _DROYAxis = value;
                RaisedPropertyChanged("DROYAxis");
            }
        }

        public string DROZAxis
        {
            get
            {
                return _DROZAxis;
            }

            set
            {
                _DROZAxis = value;
                RaisedPropertyChanged("DROZAxis");
            }
        }

        public string TrackerXAxisLabel
        {
            get
            {
                return _TrackerXAxisLabel;
            }

            set
            {
                _TrackerXAxisLabel = value;
                RaisedPropertyChanged("TrackerXAxisLabel");
            }
        }

        public string TrackerYAxisLabel
        {
            get
            {
                return _TrackerYAxisLabel;
            }

            set
            {
                _TrackerYAxisLabel = value;
                RaisedPropertyChanged("TrackerYAxisLabel");
            }
        }

        public string TrackerZAxisLabel
        {
            get
            {
                return _TrackerZAxisLabel;
            }

            set
            {
                _TrackerZAxisLabel = value;
                RaisedPropertyChanged("TrackerZAxisLabel");
            }
        }

        public Visibility TrackerGridvProbe
        {
            get
            {
                return _TrackerGridvProbe;
            }

            set
            {
                _TrackerGridvProbe = value;
                RaisedPropertyChanged("TrackerGridvProbe");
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
                _TrackerGridGDT = value;
                RaisedPropertyChanged("TrackerGridGDT");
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
                _TrackerGridSixDOF = value;
                RaisedPropertyChanged("TrackerGridSixDOF");
            }
        }
        ///<summary>
        /// Gets or sets the tracker grid font color.
        ///</summary>
        public string TrackerGridFontColor
        {
            get
            {
                return _TrackerGridFontColor;
            }

            set
            {
                _TrackerGridFontColor = value;
                RaisedPropertyChanged("TrackerGridFontColor");
            }
        }
        #endregion
    }
}
