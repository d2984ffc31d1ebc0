/*
 * Holds the main window's command accessors and its bindable status, label, colour and visibility
 * values, each backed by a private field. Most setters store the new value and then call
 * RaisedPropertyChanged with the property's own name. Some setters do more. Boolean toggles are
 * turned into Visibility values, and the new-part and calibration guide flags clear each other.
 * Some values are passed on to RapidScanControl, RobotControl, the Hoops annotation operator or
 * the visualize settings. Two setters start worker threads: RepeatAutoMeasureThread and
 * TipAnimation, which animates the probe tip.
 */
using MeasurePro.ViewModels;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using RobotInterface;
using System.Windows.Input;
using Globals = API.Globals;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /* Command */
        public ICommand LRVirtualLevelPlaneCommand { get { return _LRVirtualLevelPlaneCommand; } }
        /// <summary>
        /// Each command getter only returns its field and raises no notification. If a field is
        /// replaced after the view has read the property, the view keeps using the command it read
        /// first.
        /// </summary>
        public ICommand LRModeChange { get { return _LRModeChange; } }
        public ICommand LDI360IFCCommand { get { return _LDI360IFCCommand; } }
        public ICommand LDGenerateContourScanPathFromCAD { get { return _LDGenerateContourScanPathFromCAD; } }
        public ICommand LRStartScaleBarScanCommand { get { return _LRStartScaleBarScanCommand; } }
        public ICommand LDRestorePark { get { return _LDRestorePark; } }
        public ICommand LDFSBSCheck { get { return _LDFSBSCheck; } }
        public ICommand LDFlipFSBS { get { return _LDFlipFSBS; } }
        public ICommand HoopsDebugInfo { get { return _HoopsDebugInfo; } }
        public ICommand RealTimeGridCartesianSpherical { get { return _RealTimeGridCartesianSpherical; } }
        public ICommand CartesianOrSphericalRTGridToggleCommand { get { return _CartesianOrSphericalRTGridToggleCommand; } }
        public ICommand HideLoadingAnimation { get { return _HideLoadingAnimation; } }
        public ICommand ShowScanablePartOnCAD { get { return _ShowScanablePartOnCAD; } }
        public ICommand AboutPageCommand { get { return _AboutPageCommand; } }
        public ICommand OpenLicenseInfoCommand { get { return _OpenLicenseInfoCommand; } }
        public ICommand OpenShotcutsWindowCommand { get { return _OpenShotcutsWindowCommand; } }
        public ICommand OpenInformationCommand { get { return _OpenInformationCommand; } }
        public ICommand OpenReleaseNotesCommand { get { return _OpenReleaseNotesCommand; } }
        public ICommand OpenUserManualCommand { get { return _OpenUserManualCommand; } }
        public ICommand OpenThirdPartySoftwaresCommand { get { return _OpenThirdPartySoftwaresCommand; } }
        public ICommand FrameIncreaseSizeCommand { get { return _FrameIncreaseSizeCommand; } }
        /// <summary>
        /// This getter returns _ShowScanablePartOnCADCommand, a different field from the one behind
        /// ShowScanablePartOnCAD above. Assigning one field has no effect on the other property.
        /// </summary>
        public ICommand ShowScanablePartOnCADCommand { get { return _ShowScanablePartOnCADCommand; } }
        public ICommand LoadRecentFilesCommand { get { return _LoadRecentFilesCommand; } }
        public ICommand OpenParameterDirectoryCommand { get { return _OpenParameterDirectoryCommand; } }
        public ICommand GenerateMPSupportFileCommand { get { return _GenerateMPSupportFileCommand; } }
        public ICommand FrameDecreaseSizeCommand { get { return _FrameDecreaseSizeCommand; } }
        public ICommand AddInstrumentCommand { get { return _AddInstrumentCommand; } }
        public ICommand AddLADARInstrumentCommand { get { return _AddLADARInstrumentCommand; } }
        public ICommand AddRadianInstrumentCommand { get { return _AddRadianInstrumentCommand; } }
        public ICommand AddLaserTrackerInstrumentCommand { get { return _AddLaserTrackerInstrumentCommand; } }
        public ICommand AddRadianProInstrumentCommand { get { return _AddRadianProInstrumentCommand; } }
        public ICommand AddRadianPlusInstrumentCommand { get { return _AddRadianPlusInstrumentCommand; } }
        public ICommand AddRapidScanInstrumentCommand { get { return _AddRapidScanInstrumentCommand; } }
        public ICommand AddRobotInstrumentCommand { get { return _AddRobotInstrumentCommand; } }
        public ICommand AddComboInstrumentCommand { get { return _AddComboInstrumentCommand; } }
        public ICommand AddPLCInstrumentCommand { get { return _AddPLCInstrumentCommand; } }
        public ICommand AddSPCInstrumentCommand { get { return _AddSPCInstrumentCommand; } }
        public ICommand AddLinearRailInstrumentCommand { get { return _AddLinearRailInstrumentCommand; } }
        public ICommand AddProGageInstrumentCommand { get { return _AddProGageInstrumentCommand; } }
        public ICommand AddI360HeadInstrumentCommand { get { return _AddI360HeadInstrumentCommand; } }
        public ICommand AddIScanInstrumentCommand { get { return _AddIScanInstrumentCommand; } }
        public ICommand ToggleTrueColorKeyBoardShortcut { get { return _ToggleTrueColorKeyBoardShortcut; } }
        public ICommand ToggleVisibilityAutoCADFeaturesShortcut { get { return _ToggleVisibilityAutoCADFeaturesShortcut; } }
        public ICommand ToggleVisibilityAutoCADFeaturesSphereShortcut { get { return _ToggleVisibilityAutoCADFeaturesSphereShortcut; } }
        public ICommand ToggleVisibilityAutoCADFeaturesCircleShortcut { get { return _ToggleVisibilityAutoCADFeaturesCircleShortcut; } }
        public ICommand ToggleVisibilityAutoCADFeaturesCylinderShortcut { get { return _ToggleVisibilityAutoCADFeaturesCylinderShortcut; } }
        public ICommand ToggleVisibilityAutoCADFeaturesConeShortcut { get { return _ToggleVisibilityAutoCADFeaturesConeShortcut; } }
        public ICommand ShowOrHideAnnotationShortcut { get { return _ShowOrHideAnnotationShortcut; } }
        public ICommand ScaleBarCheckCommand { get { return _ScaleBarCheckCommand; } }

        /// <summary>
        /// This is the pattern for most properties below. The setter stores the value without
        /// comparing it to the old one and then passes the property name as a literal string.
        /// Renaming a property means renaming that literal as well.
        /// </summary>
        public string LRModeChangeLabel
        {
            get { return _LRModeChangeLabel; }
            set
            {
                _LRModeChangeLabel = value;
                RaisedPropertyChanged("LRModeChangeLabel");
            }
        }

        public string LRModeChangeImage
        {
            get { return _LRModeChangeImage; }
            set
            {
                _LRModeChangeImage = value;
                RaisedPropertyChanged("LRModeChangeImage");
            }
        }

        /// <summary>
        /// Plain stored flag; setting it changes no other property here.
        /// </summary>
        public bool RobotEnable
        {
            get { return _RobotEnable; }
            set
            {
                _RobotEnable = value;
                RaisedPropertyChanged("RobotEnable");
            }
        }

        public string PowerOnOffRobot
        {
            get { return _PowerOnOffRobot; }
            set
            {
                _PowerOnOffRobot = value;
                RaisedPropertyChanged("PowerOnOffRobot");
            }
        }

        /// <summary>
        /// The robot, tracker, laser tracker and IScanEmc image and label pairs are separate
        /// properties. Updating a connection's status shown in the view means setting both its
        /// image and its label.
        /// </summary>
        public string RobotConnectionImage
        {
            get { return _RobotConnectionImage; }
            set
            {
                _RobotConnectionImage = value;
                RaisedPropertyChanged("RobotConnectionImage");
            }
        }

        public string RobotConnectionLabel
        {
            get { return _RobotConnectionLabel; }
            set
            {
                _RobotConnectionLabel = value;
                RaisedPropertyChanged("RobotConnectionLabel");
            }
        }

        public string TrackerConnectionImage
        {
            get { return _TrackerConnectionImage; }
            set
            {
                _TrackerConnectionImage = value;
                RaisedPropertyChanged("TrackerConnectionImage");
            }
        }

        public string LaserTrackerConnectionImage
        {
            get { return _LaserTrackerConnectionImage; }
            set
            {
                _LaserTrackerConnectionImage = value;
                RaisedPropertyChanged("LaserTrackerConnectionImage");
            }
        }

        public string TrackerConnectionLabel
        {
            get { return _TrackerConnectionLabel; }
            set
            {
                _TrackerConnectionLabel = value;
                RaisedPropertyChanged("TrackerConnectionLabel");
            }
        }

        public string LaserTrackerConnectionLabel
        {
            get { return _LaserTrackerConnectionLabel; }
            set
            {
                _LaserTrackerConnectionLabel = value;
                RaisedPropertyChanged("LaserTrackerConnectionLabel");
            }
        }

        /// <summary>
        /// The RadianPro, RadianPlus and iLT headers are plain strings; nothing here builds them
        /// from other state.
        /// </summary>
        public string RadianProHeader
        {
            get { return _RadianProHeader; }
            set
            {
                _RadianProHeader = value;
                RaisedPropertyChanged("RadianProHeader");
            }
        }

        public string RadianPlusHeader
        {
            get { return _RadianPlusHeader; }
            set
            {
                _RadianPlusHeader = value;
                RaisedPropertyChanged("RadianPlusHeader");
            }
        }

        public string iLTHeader
        {
            get { return _iLTHeader; }
            set
            {
                _iLTHeader = value;
                RaisedPropertyChanged("iLTHeader");
            }
        }

        public string IScanEmcConnectionImage
        {
            get { return _IScanEmcConnectionImage; }
            set
            {
                _IScanEmcConnectionImage = value;
                RaisedPropertyChanged("IScanEmcConnectionImage");
            }
        }

        public string IScanEmcConnectionLabel
        {
            get { return _IScanEmcConnectionLabel; }
            set
            {
                _IScanEmcConnectionLabel = value;
                RaisedPropertyChanged("IScanEmcConnectionLabel");
            }
        }

        /// <summary>
        /// The unit is kept as text. The setter neither checks it against a list nor converts any
        /// other value when it changes.
        /// </summary>
        public string LengthUnitSelected
        {
            get { return _LengthUnitSelected; }
            set
            {
                _LengthUnitSelected = value;
                RaisedPropertyChanged("LengthUnitSelected");
            }
        }

        /// <summary>
        /// RapidScanConnection and RobotConnection are free text, separate from the image, label
        /// and colour properties near them. A caller that changes one must set the others itself.
        /// </summary>
        public string RapidScanConnection
        {
            get { return _RapidScanConnection; }
            set
            {
                _RapidScanConnection = value;
                RaisedPropertyChanged("RapidScanConnection");
            }
        }

        public string RobotConnection
        {
            get { return _RobotConnection; }
            set
            {
                _RobotConnection = value;
                RaisedPropertyChanged("RobotConnection");
            }
        }

        /// <summary>
        /// Colour values here are strings, not brushes, and are not validated. Whatever text is
        /// assigned reaches the bound view unchanged.
        /// </summary>
        public string RobotColor
        {
            get { return _RobotColor; }
            set
            {
                _RobotColor = value;
                RaisedPropertyChanged("RobotColor");
            }
        }

        public string LinearRailConnectionStatusColor
        {
            get { return _LinearRailConnectionStatusColor; }
            set
            {
                _LinearRailConnectionStatusColor = value;
                RaisedPropertyChanged("LinearRailConnectionStatusColor");
            }
        }

        public string ProGageConnectionStatusColor
        {
            get { return _ProGageConnectionStatusColor; }
            set
            {
                _ProGageConnectionStatusColor = value;
                RaisedPropertyChanged("ProGageConnectionStatusColor");
            }
        }

        public string I360ConnectionStatusColor
        {
            get { return _I360ConnectionStatusColor; }
            set
            {
                _I360ConnectionStatusColor = value;
                RaisedPropertyChanged("I360ConnectionStatusColor");
            }
        }

        public string IScanConnectionStatusColor
        {
            get { return _IScanConnectionStatusColor; }
            set
            {
                _IScanConnectionStatusColor = value;
                RaisedPropertyChanged("IScanConnectionStatusColor");
            }
        }

        /// <summary>
        /// The message and its colour are independent. Setting a new message leaves the previous
        /// colour in place until MessageColor is set too.
        /// </summary>
        public string MainWinMessage
        {
            get { return _MainWinMessage; }
            set
            {
                _MainWinMessage = value;
                RaisedPropertyChanged("MainWinMessage");
            }
        }

        public string MessageColor
        {
            get { return _MessageColor; }
            set
            {
                _MessageColor = value;
                RaisedPropertyChanged("MessageColor");
            }
        }


        /// <summary>
        /// Despite its name, the group index is held as a string, so callers store and compare it
        /// as text rather than as a number.
        /// </summary>
        public string GroupIndex
        {
            get
            {
                return _GroupIndex;
            }
            set
            {
                _GroupIndex = value;
                RaisedPropertyChanged("GroupIndex");
            }
        }


        public string MainMesLogs
        {
            get { return _MainMesLogs; }
            set
            {
                _MainMesLogs = value;
                RaisedPropertyChanged("MainMesLogs");
            }
        }

        /// <summary>
        /// The notification fires on every assignment, even when the number is unchanged, so
        /// writing the same value again still notifies.
        /// </summary>
        public int MainMesLogsFocus
        {
            get { return _MainMesLogsFocus; }
            set
            {
                _MainMesLogsFocus = value;
                RaisedPropertyChanged("MainMesLogsFocus");
            }
        }

        /// <summary>
        /// MainMesLogChecked writes this value as "-" when the log is shown and "+" when it is
        /// collapsed. A direct assignment here is later overwritten by the next change to that
        /// flag.
        /// </summary>
        public string MainMesToggleInfo
        {
            get { return _MainMesToggleInfo; }
            set
            {
                _MainMesToggleInfo = value;
                RaisedPropertyChanged("MainMesToggleInfo");
            }
        }

        /// <summary>
        /// Held as a plain int; the setter does no range check against the number of panes in the
        /// view.
        /// </summary>
        public int LeftDataPaneIndex
        {
            get { return _LeftDataPaneIndex; }
            set
            {
                _LeftDataPaneIndex = value;
                RaisedPropertyChanged("LeftDataPaneIndex");
            }
        }

        /// <summary>
        /// ProjectWindowSelected and ScriptWindowSelected are independent. Neither setter clears
        /// the other, unlike the two guide flags further down.
        /// </summary>
        public bool ProjectWindowSelected
        {
            get { return _ProjectWindowSelected; }
            set
            {
                _ProjectWindowSelected = value;
                RaisedPropertyChanged("ProjectWindowSelected");
            }
        }

        public bool ScriptWindowSelected
        {
            get { return _ScriptWindowSelected; }
            set
            {
                _ScriptWindowSelected = value;
                RaisedPropertyChanged("ScriptWindowSelected");
            }
        }

        /// <summary>
        /// RSShow also writes this value. A direct assignment here lasts until RSShow is set again,
        /// and it does not change RSShow.
        /// </summary>
        public Visibility InstrumentVis
        {
            get { return _InstrumentVis; }
            set
            {
                _InstrumentVis = value;
                RaisedPropertyChanged("InstrumentVis");
            }
        }

        /// <summary>
        /// RobotShow writes this value in the same way, and a direct assignment does not change
        /// RobotShow.
        /// </summary>
        public Visibility RobotVis
        {
            get { return _RobotVis; }
            set
            {
                _RobotVis = value;
                RaisedPropertyChanged("RobotVis");
            }
        }

        public Visibility TrackerVis
        {
            get { return _TrackerVis; }
            set
            {
                _TrackerVis = value;
                RaisedPropertyChanged("TrackerVis");
            }
        }

        public Visibility VizOverlayContentVis
        {
            get { return _VizOverlayContentVis; }
            set
            {
                _VizOverlayContentVis = value;
                RaisedPropertyChanged("VizOverlayContentVis");
            }
        }

        public Visibility ToolVis
        {
            get { return _ToolVis; }
            set
            {
                _ToolVis = value;
                RaisedPropertyChanged("ToolVis");
            }
        }

        /// <summary>
        /// True maps to Visible and false to Hidden, so the hidden content keeps its layout space.
        /// RSShow's notification is raised before InstrumentVis changes. A handler that reacts to
        /// RSShow and reads InstrumentVis therefore still sees the old visibility.
        /// </summary>
        public bool RSShow
        {
            get { return _RSShow; }
            set
            {
                _RSShow = value;
                RaisedPropertyChanged("RSShow");
                if (value)
                {
                    InstrumentVis = Visibility.Visible;
                }
                else
                {
                    InstrumentVis = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// False maps to Collapsed here, unlike RSShow's Hidden, so the hidden robot content gives
        /// up its layout space. As with RSShow, the flag's notification comes before RobotVis
        /// changes.
        /// </summary>
        public bool RobotShow
        {
            get { return _RobotShow; }
            set
            {
                _RobotShow = value;
                RaisedPropertyChanged("RobotShow");
                if (value)
                {
                    RobotVis = Visibility.Visible;
                }
                else
                {
                    RobotVis = Visibility.Collapsed;
                }
            }
        }


        /// <summary>
        /// Plain stored flag with no side effects in its setter.
        /// </summary>
        public bool TeachModeChecked
        {
            get { return _TeachModeChecked; }
            set
            {
                _TeachModeChecked = value;
                RaisedPropertyChanged("TeachModeChecked");
            }
        }

        /// <summary>
        /// Every assignment of true starts a new thread running RepeatAutoMeasureThread, even if
        /// the flag was already true. Setting it true twice therefore starts two threads. Setting
        /// it to false starts nothing; it only stores the flag and notifies.
        /// </summary>
        public bool RepeatTestChecked
        {
            get { return _RepeatTestChecked; }
            set
            {
                _RepeatTestChecked = value;
                RaisedPropertyChanged("RepeatTestChecked");
                if (value)
                {
                    // A Thread built this way is a foreground thread by default, and the setter
                    // returns without waiting for it. RepeatAutoMeasureThread runs off the thread
                    // that assigned the flag.
                    Thread T = new Thread(new ThreadStart(RepeatAutoMeasureThread));
                    T.Start();
                }
            }
        }

        /// <summary>
        /// This flag and CalibGuideChecked are mutually exclusive. Setting this one true shows
        /// NewPartGuideVisibility and sets CalibGuideChecked to false, which hides the calibration
        /// guide. The false branch does not write back, so the chain stops after one step.
        /// </summary>
        public bool NewPartGuideChecked
        {
            get { return _NewPartGuideChecked; }
            set
            {
                _NewPartGuideChecked = value;
                RaisedPropertyChanged("NewPartGuideChecked");
                if(value)
                {
                    NewPartGuideVisibility = Visibility.Visible;
                    // Assigning false here runs CalibGuideChecked's false branch. That branch
                    // hides CalibrationGuideVisibility and raises its notification even when
                    // calibration was already unchecked.
                    CalibGuideChecked = false;
                }
                else if(!value)
                {
                    NewPartGuideVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// This setter mirrors NewPartGuideChecked. For example, with the new-part guide open,
        /// setting this true shows the calibration guide and sets NewPartGuideChecked false, which
        /// hides the new-part guide. Setting either flag false only hides its own guide.
        /// </summary>
        public bool CalibGuideChecked
        {
            get { return _CalibGuideChecked; }
            set
            {
                _CalibGuideChecked = value;
                RaisedPropertyChanged("CalibGuideChecked");
                if (value)
                {
                    CalibrationGuideVisibility = Visibility.Visible;
                    NewPartGuideChecked = false;
                }
                else if (!value)
                {
                    CalibrationGuideVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The flag is copied into RapidScanControl.bUseTrackerInCalibration only while
        /// RapidScanControl is not null. When it is null, only the local flag is stored and
        /// notified, and nothing here copies it over later.
        /// </summary>
        public bool CalibIxteVioChecked
        {
            get { return _CalibIxteVioChecked; }
            set
            {
                _CalibIxteVioChecked = value;
                RaisedPropertyChanged("CalibIxteVioChecked");
                if (RapidScanControl != null)
                {
                    if (value)
                    {
                        RapidScanControl.bUseTrackerInCalibration = true;
                    }
                    else if (!value)
                    {
                        RapidScanControl.bUseTrackerInCalibration = false;
                    }
                }
            }
        }

        /// <summary>
        /// Plain stored flag with no side effects in its setter.
        /// </summary>
        public bool RepeatScript
        {
            get { return _RepeatScript; }
            set
            {
                _RepeatScript = value;
                RaisedPropertyChanged("RepeatScript");
            }
        }

        /// <summary>
        /// After storing and notifying, the setter chooses the script icon state from the new
        /// value. True passes Record and false passes None; the state held before recording started
        /// is not restored.
        /// </summary>
        public bool RecordScript
        {
            get { return _RecordScript; }
            set
            {
                _RecordScript = value;
                RaisedPropertyChanged("RecordScript");
                if (_RecordScript)
                {
                    ScriptIconUpdate(Globals.SciptCurrentState.Record);
                }
                else
                {
                    ScriptIconUpdate(Globals.SciptCurrentState.None);
                }
            }
        }

        /// <summary>
        /// Showing the log sets MainMesLogVisibility to Visible and the toggle text to "-". Hiding
        /// it collapses the log and sets "+". Both dependent properties raise their own
        /// notifications after this flag's.
        /// </summary>
        public bool MainMesLogChecked
        {
            get { return _MainMesLogChecked; }
            set
            {
                _MainMesLogChecked = value;
                RaisedPropertyChanged("MainMesLogChecked");
                if (value)
                {
                    MainMesLogVisibility = Visibility.Visible;
                    MainMesToggleInfo = "-";
                }
                else
                {
                    MainMesLogVisibility = Visibility.Collapsed;
                    MainMesToggleInfo = "+";
                }
            }
        }

        /// <summary>
        /// No backing field is used. The value lives in the static
        /// MoveAnnotationOperator.canAnnotationMove, so it is shared by all instances. If the
        /// static is changed directly, no notification for this property is raised.
        /// </summary>
        public bool MoveAnnotationMode
        {
            get { return Hoops.Operators.MoveAnnotationOperator.canAnnotationMove; }

            set
            {
                Hoops.Operators.MoveAnnotationOperator.canAnnotationMove = value;
                RaisedPropertyChanged("MoveAnnotationMode");
            }
        }

        /// <summary>
        /// Reads and writes straight through to MPSettings.VisualizeSettings, so the settings
        /// object holds the value. A change made to that setting by other code raises no
        /// notification for this property.
        /// </summary>
        public bool GeometryControlsVisible
        {
            get { return DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.GeometryControlsVisible; }

            set
            {
                DialoguesModels.MeasureProSetting.MPSettings.VisualizeSettings.GeometryControlsVisible = value;
                RaisedPropertyChanged("GeometryControlsVisible");
            }
        }

        /// <summary>
        /// Plain stored text with no side effects in its setter.
        /// </summary>
        public string DefaultTeachLabel
        {
            get { return _DefaultTeachLabel; }
            set
            {
                _DefaultTeachLabel = value;
                RaisedPropertyChanged("DefaultTeachLabel");
            }
        }

        /// <summary>
        /// The comparison runs against the old field before the assignment, so the order matters.
        /// Changing "A" to "B" with RobotControl present sets IsRobotOfflineProgramStarted to
        /// false. Assigning "B" again leaves it alone. With no RobotControl, the text is only
        /// stored.
        /// </summary>
        public string RobotProgramText
        {
            get { return _RobotProgramText; }
            set
            {
                if (_RobotProgramText != value && RobotControl != null)
                {
                    RobotControl.IsRobotOfflineProgramStarted = false;
                }
                _RobotProgramText = value;
                RaisedPropertyChanged("RobotProgramText");
            }
        }

        /// <summary>
        /// Visibility of the colour bar is separate from its scale and colour values. Hiding it
        /// leaves those values in place for when it is shown again.
        /// </summary>
        public Visibility ColorBarVis
        {
            get { return _ColorBarVis; }
            set
            {
                _ColorBarVis = value;
                RaisedPropertyChanged("ColorBarVis");
            }
        }

        /// <summary>
        /// The five scale labels (Pos, Neg, 2, 3, 4) are independent strings. Nothing here computes
        /// intermediate steps from the ends, so a caller rescaling the bar must set each label.
        /// </summary>
        public string ColorBarScalePos
        {
            get { return _ColorBarScalePos; }
            set
            {
                _ColorBarScalePos = value;
                RaisedPropertyChanged("ColorBarScalePos");
            }
        }

        public string ColorBarScaleNeg
        {
            get { return _ColorBarScaleNeg; }
            set
            {
                _ColorBarScaleNeg = value;
                RaisedPropertyChanged("ColorBarScaleNeg");
            }
        }

        public string ColorBarScale2
        {
            get { return _ColorBarScale2; }
            set
            {
                _ColorBarScale2 = value;
                RaisedPropertyChanged("ColorBarScale2");
            }
        }

        public string ColorBarScale3
        {
            get { return _ColorBarScale3; }
            set
            {
                _ColorBarScale3 = value;
                RaisedPropertyChanged("ColorBarScale3");
            }
        }

        public string ColorBarScale4
        {
            get { return _ColorBarScale4; }
            set
            {
                _ColorBarScale4 = value;
                RaisedPropertyChanged("ColorBarScale4");
            }
        }

        /// <summary>
        /// The five colour stops, from positive through half positive, zero and half negative to
        /// negative, are stored separately as text. Changing one stop does not adjust the others.
        /// </summary>
        public string ColorBarColorPos
        {
            get { return _ColorBarColorPos; }
            set
            {
                _ColorBarColorPos = value;
                RaisedPropertyChanged("ColorBarColorPos");
            }
        }

        public string ColorBarColorHalfPos
        {
            get { return _ColorBarColorHalfPos; }
            set
            {
                _ColorBarColorHalfPos = value;
                RaisedPropertyChanged("ColorBarColorHalfPos");
            }
        }

        public string ColorBarColorZero
        {
            get { return _ColorBarColorZero; }
            set
            {
                _ColorBarColorZero = value;
                RaisedPropertyChanged("ColorBarColorZero");
            }
        }

        public string ColorBarColorHalfNeg
        {
            get { return _ColorBarColorHalfNeg; }
            set
            {
                _ColorBarColorHalfNeg = value;
                RaisedPropertyChanged("ColorBarColorHalfNeg");
            }
        }

        public string ColorBarColorNeg
        {
            get { return _ColorBarColorNeg; }
            set
            {
                _ColorBarColorNeg = value;
                RaisedPropertyChanged("ColorBarColorNeg");
            }
        }

        /// <summary>
        /// The unit label is not tied to LengthUnitSelected. Changing the length unit leaves this
        /// text as it was until it is set here.
        /// </summary>
        public string ColorBarScaleUnitLabel
        {
            get { return _ColorBarScaleUnitLabel; }
            set
            {
                _ColorBarScaleUnitLabel = value;
                RaisedPropertyChanged("ColorBarScaleUnitLabel");
            }
        }

        /// <summary>
        /// ReconstructWaiting and ReconstructInfo are separate. Ending the wait does not clear the
        /// info text.
        /// </summary>
        public bool ReconstructWaiting
        {
            get { return _ReconstructWaiting; }
            set
            {
                _ReconstructWaiting = value;
                RaisedPropertyChanged("ReconstructWaiting");
            }
        }

        public string ReconstructInfo
        {
            get { return _ReconstructInfo; }
            set
            {
                _ReconstructInfo = value;
                RaisedPropertyChanged("ReconstructInfo");
            }
        }

        /// <summary>
        /// The warning's text, colour and visibility are three independent properties. Showing a
        /// warning takes three assignments, and hiding it leaves the last text and colour stored.
        /// </summary>
        public string RSWarning
        {
            get { return _RSWarning; }
            set
            {
                _RSWarning = value;
                RaisedPropertyChanged("RSWarning");
            }
        }

        public string RSWarningColor
        {
            get { return _RSWarningColor; }
            set
            {
                _RSWarningColor = value;
                RaisedPropertyChanged("RSWarningColor");
            }
        }

        public Visibility RSWarningVisibility
        {
            get { return _RSWarningVisibility; }
            set
            {
                _RSWarningVisibility = value;
                RaisedPropertyChanged("RSWarningVisibility");
            }
        }

        /// <summary>
        /// Plain stored text with no side effects in its setter.
        /// </summary>
        public string TargetTipIndication
        {
            get { return _TargetTipIndication; }
            set
            {
                _TargetTipIndication = value;
                RaisedPropertyChanged("TargetTipIndication");
            }
        }

        /// <summary>
        /// Pitch, yaw and roll are stored as already formatted text. No numeric parsing or rounding
        /// happens here.
        /// </summary>
        public string AccPitch
        {
            get { return _AccPitch; }
            set
            {
                _AccPitch = value;
                RaisedPropertyChanged("AccPitch");
            }
        }

        public string AccYaw
        {
            get { return _AccYaw; }
            set
            {
                _AccYaw = value;
                RaisedPropertyChanged("AccYaw");
            }
        }

        public string AccRoll
        {
            get { return _AccRoll; }
            set
            {
                _AccRoll = value;
                RaisedPropertyChanged("AccRoll");
            }
        }

        /// <summary>
        /// The new value is compared with AccProbePreviousInfo, not with _AccProbeInfo. The tip
        /// animation starts only when the value differs, is not exactly "No probe attached", and
        /// TipAnimationVis is Hidden. The detach text is still recorded as the previous value. So
        /// "P1", then "No probe attached", then "P1" again counts as a change and animates a second
        /// time.
        /// </summary>
        public string AccProbeInfo
        {
            get { return _AccProbeInfo; }
            set
            {
                if(AccProbePreviousInfo != value)
                {
                    // This is an exact, case-sensitive comparison. Any other wording for a missing
                    // probe counts as a probe and can start the animation.
                    if (value != "No probe attached")
                    {
                        // TipAnimation sets TipAnimationVis to Visible when it starts and back to
                        // Hidden when it ends. This check keeps a new thread from starting while
                        // that visibility shows a run in progress.
                        if (TipAnimationVis == Visibility.Hidden)
                        {
                            Thread T = new Thread(new ThreadStart(TipAnimation));
                            T.Start();
                        }
                    }
                    AccProbePreviousInfo = value;
                }
                _AccProbeInfo = value;
                RaisedPropertyChanged("AccProbeInfo");
            }
        }

        /// <summary>
        /// The width is passed as a string, written by TipAnimation as whole multiples of ten.
        /// </summary>
        public string TipAnimationWidth
        {
            get { return _TipAnimationWidth; }
            set
            {
                _TipAnimationWidth = value;
                RaisedPropertyChanged("TipAnimationWidth");
            }
        }
        /// <summary>
        /// Opacity is written by TipAnimation as a double between 0 and 1.
        /// </summary>
        public double TipAnimationOpacity
        {
            get { return _TipAnimationOpacity; }
            set
            {
                _TipAnimationOpacity = value;
                RaisedPropertyChanged("TipAnimationOpacity");
            }
        }

        public Visibility TipAnimationVis
        {
            get { return _TipAnimationVis; }
            set
            {
                _TipAnimationVis = value;
                RaisedPropertyChanged("TipAnimationVis");
            }
        }

        public Visibility TipTextVis
        {
            get { return _TipTextVis; }
            set
            {
                _TipTextVis = value;
                RaisedPropertyChanged("TipTextVis");
            }
        }

        /// <summary>
        /// Runs on its own thread, started from the AccProbeInfo setter. It hides the tip text,
        /// steps the animation 40 times at 20 ms intervals (about 800 ms plus update time), then
        /// hides the animation and shows the text again.
        /// </summary>
        private void TipAnimation()
        {
            try
            {
                TipTextVis = Visibility.Hidden;
                TipAnimationVis = Visibility.Visible;
                // Worked values: width goes 0, 10, … 390. Opacity is |1 − 0.05·i|, so it is 1 at
                // i=0, 0.5 at i=10, 0 at i=20 and 0.95 at i=39. The shape therefore fades out and
                // then back in while it grows.
                for (int i = 0; i < 40; i++)
                {
                    Thread.Sleep(20);
                    TipAnimationWidth = (i * 10).ToString();
                    TipAnimationOpacity = Math.Abs(1 - (i * 0.05));
                }
                // These two assignments run only if the loop completes. An exception skips them,
                // leaving TipAnimationVis at whatever it held then, and the AccProbeInfo check
                // reads that value.
                TipAnimationVis = Visibility.Hidden;
                TipTextVis = Visibility.Visible;
            }
            catch(Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each instrument menu's visibility is its own property. Showing one menu hides none of
        /// the others, so callers set each menu they want changed.
        /// </summary>
        public Visibility RapidScanMenuVisibility
        {
            get { return _RapidScanMenuVisibility; }
            set
            {
                _RapidScanMenuVisibility = value;
                RaisedPropertyChanged("RapidScanMenuVisibility");
            }
        }

        public Visibility RobotMenuVisibility
        {
            get { return _RobotMenuVisibility; }
            set
            {
                _RobotMenuVisibility = value;
                RaisedPropertyChanged("RobotMenuVisibility");
            }
        }

        public Visibility TrackerMenuVisibility
        {
            get { return _TrackerMenuVisibility; }
            set
            {
                _TrackerMenuVisibility = value;
                RaisedPropertyChanged("TrackerMenuVisibility");
            }
        }

        public Visibility LaserTrackerMenuVisibility
        {
            get { return _LaserTrackerMenuVisibility; }
            set
            {
                _LaserTrackerMenuVisibility = value;
                RaisedPropertyChanged("LaserTrackerMenuVisibility");
            }
        }

        public Visibility IscanMenuVisibility
        {
            get { return _IscanMenuVisibility; }
            set
            {
                _IscanMenuVisibility = value;
                RaisedPropertyChanged("IscanMenuVisibility");
            }
        }

        public Visibility STSMenuVisibility
        {
            get { return _STSMenuVisibility; }
            set
            {
                _STSMenuVisibility = value;
                RaisedPropertyChanged("STSMenuVisibility");
            }
        }

        public Visibility VProbeMenuVisibility
        {
            get { return _VProbeMenuVisibility; }
            set
            {
                _VProbeMenuVisibility = value;
                RaisedPropertyChanged("VProbeMenuVisibility");
            }
        }

        public Visibility LaserRadarMenuVisibility
        {
            get { return _LaserRadarMenuVisibility; }
            set
            {
                _LaserRadarMenuVisibility = value;
                RaisedPropertyChanged("LaserRadarMenuVisibility");
            }
        }

        public Visibility IscanEmcMenuVisibility
        {
            get { return _IscanEmcMenuVisibility; }
            set
            {
                _IscanEmcMenuVisibility = value;
                RaisedPropertyChanged("IscanEmcMenuVisibility");
            }
        }

        /// <summary>
        /// Plain Visibility value with no side effects in its setter.
        /// </summary>
        public Visibility RobotStopVisibility
        {
            get { return _RobotStopVisibility; }
            set
            {
                _RobotStopVisibility = value;
                RaisedPropertyChanged("RobotStopVisibility");
            }
        }

        /// <summary>
        /// MainMesLogChecked also writes this value. Setting it directly changes neither that flag
        /// nor MainMesToggleInfo, so the toggle text can stop matching the log's visibility.
        /// </summary>
        public Visibility MainMesLogVisibility
        {
            get { return _MainMesLogVisibility; }
            set
            {
                _MainMesLogVisibility = value;
                RaisedPropertyChanged("MainMesLogVisibility");
            }
        }

        /// <summary>
        /// Unlike most setters in this class, this one returns early when the value is unchanged,
        /// so repeated assignments of the same Visibility raise no notification.
        /// </summary>
        public Visibility RbtDragVisibility
        {
            get => _RbtDragVisibility;
            set
            {
                if (_RbtDragVisibility == value) return;

                _RbtDragVisibility = value;
                RaisedPropertyChanged("RbtDragVisibility");
            }
        }

        /// <summary>
        /// Same early-return guard as RbtDragVisibility: only a real change is stored and notified.
        /// </summary>
        public Visibility RbtSimRotVisibility
        {
            get => _RbtSimRotVisibility;
            set
            {
                if (_RbtSimRotVisibility == value) return;
                _RbtSimRotVisibility = value;
                RaisedPropertyChanged("RbtSimRotVisibility");
            }
        }
        /// <summary>
        /// Same early-return guard: an unchanged value is neither stored again nor notified.
        /// </summary>
        public Visibility RbtSimMovVisibility
        {
            get => _RbtSimMovVisibility;
            set
            {
                if (_RbtSimMovVisibility == value) return;
                _RbtSimMovVisibility = value;
                RaisedPropertyChanged("RbtSimMovVisibility");
            }
        }

        /// <summary>
        /// The axis, deviation and colour setters have no equality guard, unlike the three
        /// visibility setters above them. Each assignment notifies even when the text is the same.
        /// </summary>
        public string RbtDragAxis
        {
            get => _RbtDragAxis;
            set
            {
                _RbtDragAxis = value;
                RaisedPropertyChanged("RbtDragAxis");
            }
        }

        public string RbtDragDeviation
        {
            get => _RbtDragDeviation;
            set
            {
                _RbtDragDeviation = value;
                RaisedPropertyChanged("RbtDragDeviation");
            }
        }

        public string RbtDragColor
        {
            get => _RbtDragColor;
            set
            {
                _RbtDragColor = value;
                RaisedPropertyChanged("RbtDragColor");
            }
        }

        /// <summary>
        /// Plain Visibility value with no side effects in its setter.
        /// </summary>
        public Visibility PointCloudCountVisibility
        {
            get { return _PointCloudCountVisibility; }
            set
            {
                _PointCloudCountVisibility = value;
                RaisedPropertyChanged("PointCloudCountVisibility");
            }
        }

        /// <summary>
        /// The property name is spelled "Recrording" here, and its literal uses the same spelling,
        /// so a binding path must match it exactly.
        /// </summary>
        public Visibility ScriptRecrordingInProgressVisibility
        {
            get { return _ScriptRecrordingInProgressVisibility; }
            set
            {
                _ScriptRecrordingInProgressVisibility = value;
                RaisedPropertyChanged("ScriptRecrordingInProgressVisibility");
            }
        }

        /// <summary>
        /// Plain stored text, notified on every assignment.
        /// </summary>
        public string ScriptUpdateText
        {
            get
            {
                return _ScriptUpdateText;
            }
            set
            {
                _ScriptUpdateText = value;
                RaisedPropertyChanged("ScriptUpdateText");
            }
        }

        /// <summary>
        /// The property is spelled "Sciptimage" without the "r" throughout, matching the
        /// Globals.SciptCurrentState enum. A binding to this value must use that spelling.
        /// </summary>
        public string SciptImage
        {
            get
            {
                return _SciptImage;
            }
            set
            {
                _SciptImage = value;
                RaisedPropertyChanged("SciptImage");
            }
        }

    }
}
