using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using API.Globals;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using static System.Net.Mime.MediaTypeNames;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Each settable property raises its change notification through RaisedPropertyChanged from
    /// WithNotification, so any assignment from a handler, command or timer tick reaches the bound
    /// view. The colour properties hold plain strings produced by ColorCodingEnum member names,
    /// plus the literal "Transparent" for the idle execution indicator. The timer callback runs on
    /// a thread-pool thread, and video frames are written inside
    /// MeasureProUtilities.InvokeUIAction.
    /// </summary>
    public class CompactModeViewModel : WithNotification
    {
        #region Public Members
        /// <summary>
        /// Assigned in the constructor before Initialize runs. InitializeDeviceStatuses,
        /// InitializeEventHandlers, InitializeProgressBar and all the commands read it, so it must
        /// be set for setup and commands to work. It supplies the instrument tree, the script
        /// handler, the connect and disconnect routines and the main window.
        /// </summary>
        public readonly MainWindowM MainWindowM;
        /// <summary>
        /// InitializeInformation sets this to a 100 by 100 Bgr24 bitmap and points LiveStreaming at
        /// it. The constructor later points LiveStreaming at a full-size bitmap, so from then on
        /// this field holds only the small placeholder.
        /// </summary>
        public WriteableBitmap WriteableBitmapForLiveStreamin { get; private set; }
        #endregion



        #region Private Members
        // Timer that periodically checks if PolyWorks is open.
        private System.Timers.Timer TimerForCheckingPolyWorksOpenStatus;

        private int NumberOfScriptLinesRun;

        /// <summary>
        /// Frame buffer that DisplayVideoRaw writes each incoming frame into and then publishes
        /// through LiveStreaming. The one bitmap is reused for all frames, so the size given in the
        /// constructor is the largest frame it can hold.
        /// </summary>
        private WriteableBitmap _LiveStreamingLocal;
        /// <summary>
        /// Backing field for InitializationColor. It holds a colour name as a string, not a brush.
        /// </summary>
        private string _InitializationColor;

        private string _ScriptExecutionColor;
        /// <summary>
        /// Holds the text produced by the ScriptExecutionCurrentNodeName setter, with its prefix
        /// already added, for example "Script Node : NA" after InitializeScriptStatus.
        /// </summary>
        private string _ScriptExecutionCurrentNodeName;
        private string _PreviousLoopStatusColor;
        /// <summary>
        /// Holds the prefixed text from the PreviousLoopStatusMessage setter, which reads "Previous
        /// loop: NA" after Initialize.
        /// </summary>
        private string _PreviousLoopStatusMessage;

        /// <summary>
        /// Each instrument kind has two fields: a visibility for its row and a colour name for its
        /// connection indicator. The pairs below follow one pattern and are written by
        /// InitializeDeviceStatuses, TreeModel_DataModifiedTaskUpdateEvent and, for some kinds,
        /// MainWindowM_InstrumentConnectionTaskUpdateEvent.
        /// </summary>
        private System.Windows.Visibility _LADARInstrumentVisibility;
        private string _LADARConnectionStatusColor;

        /// <summary>
        /// The Radian pair is driven by instruments of type LaserTracker and by ComboLTLD, which
        /// lights the LADAR pair as well.
        /// </summary>
        private System.Windows.Visibility _RadianInstrumentVisibility;
        private string _RadianConnectionStatusColor;

        /// <summary>
        /// The Robot, PLC and SPC pairs are keyed by SupportingInstrumentType values rather than
        /// InstrumentType values.
        /// </summary>
        private System.Windows.Visibility _RobotInstrumentVisibility;
        private string _RobotConnectionStatusColor;

        private System.Windows.Visibility _RapidScanInstrumentVisibility;
        private string _RapidScanConnectionStatusColor;

        private System.Windows.Visibility _PLCInstrumentVisibility;
        private string _PLCConnectionStatusColor;

        private System.Windows.Visibility _SPCInstrumentVisibility;
        private string _SPCConnectionStatusColor;


        private System.Windows.Visibility _ProGageInstrumentVisibility;
        private string _ProGageConnectionStatusColor;

        private System.Windows.Visibility _IScanInstrumentVisibility;
        private string _IScanConnectionStatusColor;

        /// <summary>
        /// The PolyWorks pair is driven by the process check in CheckIfPolyworksIsRunning, not by
        /// the instrument tree or connection events.
        /// </summary>
        private System.Windows.Visibility _PolyWorksInstrumentVisibility;
        private string _PolyWorksConnectionStatusColor;

        /// <summary>
        /// The command backing fields are created in InitializeDeviceStatuses and
        /// InitializeScriptStatus and exposed read-only through the ICommand properties. Until
        /// those steps run the fields are null.
        /// </summary>
        private DelegateCommand _LADARInstrumentConnectDisconnectCommand;
        private DelegateCommand _RadianInstrumentConnectDisconnectCommand;
        private DelegateCommand _RobotInstrumentConnectDisconnectCommand;
        private DelegateCommand _RapidScanInstrumentConnectDisconnectCommand;
        private DelegateCommand _PLCInstrumentConnectDisconnectCommand;
        private DelegateCommand _SPCInstrumentConnectDisconnectCommand;
        private DelegateCommand _ProGageConnectDisconnectCommand;
        private DelegateCommand _IScanConnectDisconnectCommand;
        private DelegateCommand _MeasureProConnectDisconnectCommand;
        private DelegateCommand _PolyWorksConnectDisconnectCommand;

        /// <summary>
        /// Holds the script path. ScriptStartFunc checks it before running, and Loaded or Started
        /// script events, InitializeProgressBar and ScriptFilePathChooseFunc write it.
        /// </summary>
        private string _SciptFilePathTextBox;
        private DelegateCommand _ScriptFilePathChooseButton;

        private DelegateCommand _ScriptStartButton;
        private DelegateCommand _ScriptStopButton;
        private string _ScriptStartStopContent;
        private string _ScriptStartColor;
        private string _ScriptStopColor;

        /// <summary>
        /// Enabled flags for the Start and Stop buttons. Each place in this class that sets one of
        /// them sets the other to the opposite value, so exactly one of the two buttons is enabled.
        /// </summary>
        private bool _ScriptStartIsEnabled;
        private bool _ScriptStopIsEnabled;

        private string _PartNameTextBox;
        private DelegateCommand _OpenMPMainGUIButton;

        private string _PartNumberTextBox;

        /// <summary>
        /// Derived from _DisplayInformationVisibilityChecked by that property's setter; nothing
        /// else in this class assigns it.
        /// </summary>
        private System.Windows.Visibility _DisplayInformationVisibility;

        /// <summary>
        /// Can be set by three routes: the LADARLiveStreamVisibilityChecked setter, LADAR entries
        /// in InitializeDeviceStatuses, and LADAR add or delete tree events. Whichever runs last
        /// decides.
        /// </summary>
        private System.Windows.Visibility _CameraLiveStreamVisibility;
        private WriteableBitmap _LiveStreaming;
        /// <summary>
        /// A double, so the percentage divisions in ScriptHandle_ScriptUpdateEvent and
        /// InitializeProgressBar use floating point instead of truncating to zero.
        /// </summary>
        private double _ProgressBarValue;
        private double _ProgressBarMaximumValue;
        /// <summary>
        /// Holds a percentage number from 0 upward, not a string, despite the Text in its name.
        /// </summary>
        private double _ProgressBarText;

        /// <summary>
        /// Checkbox states. Their setters also drive DisplayInformationVisibility and
        /// CameraLiveStreamVisibility.
        /// </summary>
        private bool _DisplayInformationVisibilityChecked;
        private bool _LADARLiveStreamVisibilityChecked;

        #endregion
        /// <summary>
        /// Construction logs failures instead of rethrowing them. Because each Initialize step has
        /// its own try/catch, a failure in one step still leaves the later steps run.
        /// </summary>
        public CompactModeViewModel(MainWindowM MainWindowM_)
        {
            try
            {
                // Stored first because the Initialize steps that touch the instrument tree, events
                // and script handler read MainWindowM.
                MainWindowM = MainWindowM_;

                // Runs the whole setup, including event subscriptions and the timer start, before
                // the two bitmaps below are created.
                Initialize();

                // Fixed-size 24-bit BGR buffer at 96 DPI. At three bytes per pixel one full row is
                // 1632 × 3 = 4896 bytes, which matches the stride DisplayVideoRaw computes for a
                // frame 1632 pixels wide.
                _LiveStreamingLocal = new WriteableBitmap(1632, 1232, 96, 96, PixelFormats.Bgr24, null);
                // Replaces the small placeholder that InitializeInformation assigned, so the view
                // starts bound to a blank frame the same size as the buffer. From the first video
                // frame on, DisplayVideoRaw points LiveStreaming at _LiveStreamingLocal instead.
                LiveStreaming = new WriteableBitmap(1632, 1232, 96, 96, PixelFormats.Bgr24, null);
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on the finalizer thread when the garbage collector reclaims the object. The catch
        /// matters because an exception escaping a finalizer terminates the process.
        /// </summary>
        ~CompactModeViewModel()
        {
            try
            {

                // Removes the event and timer handlers. Destroy is also public, so an owner can
                // call it directly without waiting for finalization.
                Destroy();
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        #region Event Functions
        /// <summary>
        /// Maps each script state to the execution colour, button states and progress values.
        /// Exactly one state branch matches, and a state outside these six changes nothing except
        /// the node label at the end.
        /// </summary>
        private void ScriptHandle_ScriptUpdateEvent(object sender, ScriptUpdateArgs e)
        {
            try
            {
                // Error changes only the execution colour. Start and Stop keep whatever enabled
                // state they had before.
                if (e.SciptCurrentState == SciptCurrentState.Error)
                {
                    ScriptExecutionColor = ColorCodingEnum.IndianRed.ToString();
                }

                else if (e.SciptCurrentState == SciptCurrentState.Run)
                {
                    // Run updates arrive once per executed line and refresh both the bar and the
                    // percentage.
                    ScriptExecutionColor = ColorCodingEnum.YellowGreen.ToString();

                    ProgressBarValue = e.CurrentExecutedLineNumber;
                    ProgressBarText = (ProgressBarValue / e.TotalLinesInTheScript) * 100;

                    // Set again on every Run update. The setters of these two flags return early
                    // when unchanged, so the repeats raise no notifications.
                    ScriptStartIsEnabled = false;
                    ScriptStopIsEnabled = true;
                }

                else if (e.SciptCurrentState == SciptCurrentState.Completed)
                {
                    // Completion turns the execution indicator green and offers Start again. The
                    // progress values are not touched, so the bar stays at its last position.
                    ScriptExecutionColor = ColorCodingEnum.ForestGreen.ToString();

                    ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                    ScriptStopColor = ColorCodingEnum.DimGray.ToString();

                    ScriptStartIsEnabled = true;
                    ScriptStopIsEnabled = false;
                }

                else if (e.SciptCurrentState == SciptCurrentState.Loaded)
                {
                    // For Loaded, ScriptLineName carries the script's total line count as text. A
                    // non-numeric value throws FormatException, which is logged and skips the rest
                    // of this update, including the path assignment.
                    ProgressBarMaximumValue = int.Parse(e.ScriptLineName);
                    ProgressBarValue = 0;
                    ProgressBarText = 0;
                    // DataAssociated is expected to hold the script path. The as-cast yields null
                    // for any other type, which clears the path box.
                    SciptFilePathTextBox = e.DataAssociated as string;

                    ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                    ScriptStopColor = ColorCodingEnum.DimGray.ToString();

                    ScriptStartIsEnabled = true;
                    ScriptStopIsEnabled = false;
                }

                else if (e.SciptCurrentState == SciptCurrentState.Started)
                {
                    // Started resets progress the same way as Loaded and again takes the total
                    // line count from ScriptLineName.
                    ProgressBarMaximumValue = int.Parse(e.ScriptLineName);
                    ProgressBarValue = 0;
                    ProgressBarText = 0;
                    SciptFilePathTextBox = e.DataAssociated as string;

                    // A started script gets the in-progress colour and offers only Stop, matching
                    // what ScriptStartFunc sets on a successful start.
                    ScriptExecutionColor = ColorCodingEnum.YellowGreen.ToString();

                    ScriptStartColor = ColorCodingEnum.DimGray.ToString();
                    ScriptStopColor = ColorCodingEnum.IndianRed.ToString();

                    ScriptStartIsEnabled = false;
                    ScriptStopIsEnabled = true;
                }

                else if (e.SciptCurrentState == SciptCurrentState.Aborted)
                {
                    // Abort shows the failure colour but returns the buttons to the ready state so
                    // the script can be run again.
                    ScriptExecutionColor = ColorCodingEnum.IndianRed.ToString();

                    ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                    ScriptStopColor = ColorCodingEnum.DimGray.ToString();

                    ScriptStartIsEnabled = true;
                    ScriptStopIsEnabled = false;
                }

                // Loaded is left out because its ScriptLineName holds the line count, not a node.
                // Every other state, including ones not handled above, passes ScriptLineName to
                // the setter, which adds the "Script Node : " prefix.
                if (e.SciptCurrentState != SciptCurrentState.Loaded)
                {
                    ScriptExecutionCurrentNodeName = e.ScriptLineName;
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }

        }
        /// <summary>
        /// Shows or hides an instrument's row when an instrument parent node is added to or deleted
        /// from the tree. Other node types and other edit operations are ignored.
        /// </summary>
        private void TreeModel_DataModifiedTaskUpdateEvent(object sender, DataModifiedTaskUpdateArgs e)
        {
            try
            {
                // check the instrument that has been modified.
                if (e.NodeType == NodeType.InstrumentParentNode)
                {
                    // DataAssociated is cast to the instrument enum for each test in turn, and the
                    // first matching branch wins. A LADAR add also shows the camera stream area.
                    if ((InstrumentType)(e.DataAssociated) == API.Globals.InstrumentType.LADAR)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            LADARInstrumentVisibility = System.Windows.Visibility.Visible;
                            CameraLiveStreamVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            
                            // Deleting the LADAR hides its row and the camera stream together,
                            // whatever the live stream checkbox shows.
                            LADARInstrumentVisibility = System.Windows.Visibility.Collapsed;
                            CameraLiveStreamVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((InstrumentType)(e.DataAssociated) == API.Globals.InstrumentType.LaserTracker)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            RadianInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            RadianInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((SupportingInstrumentType)(e.DataAssociated) == API.Globals.SupportingInstrumentType.Robot)
                    {
                        // Robot, PLC and SPC are compared as SupportingInstrumentType values. Add
                        // and delete behave as for the primary instruments: Visible on add,
                        // Collapsed on delete.
                        if (e.EventType == DataEditOperations.Add)
                        {
                            RobotInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            RobotInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((InstrumentType)(e.DataAssociated) == API.Globals.InstrumentType.RapidScan)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            RapidScanInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            RapidScanInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((SupportingInstrumentType)(e.DataAssociated) == API.Globals.SupportingInstrumentType.PLC)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            PLCInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            PLCInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((SupportingInstrumentType)(e.DataAssociated) == API.Globals.SupportingInstrumentType.SPC)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            SPCInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            SPCInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((InstrumentType)(e.DataAssociated) == API.Globals.InstrumentType.ProGage)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            ProGageInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            ProGageInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    else if ((InstrumentType)(e.DataAssociated) == API.Globals.InstrumentType.IScan)
                    {
                        if (e.EventType == DataEditOperations.Add)
                        {
                            IScanInstrumentVisibility = System.Windows.Visibility.Visible;
                        }

                        else if (e.EventType == DataEditOperations.Delete)
                        {
                            IScanInstrumentVisibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }

        /// <summary>
        /// Maps a connection status to the indicator colour for LADAR, LaserTracker, ProGage and
        /// IScan. The four if blocks are separate but test different types, so at most one runs.
        /// Any other type, or a status outside the three handled, leaves the colours unchanged.
        /// </summary>
        private void MainWindowM_InstrumentConnectionTaskUpdateEvent(object sender, InstrumentConnectionTaskUpdateArgs e)
        {
            try
            {
                if (e.InstrumentType == InstrumentType.LADAR)
                {
                    // The mapping is connected to forest green, in progress to yellow-green and
                    // not connected to indian red. The three blocks below use the same mapping.
                    if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        LADARConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress)
                    {
                        LADARConnectionStatusColor = ColorCodingEnum.YellowGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        LADARConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();
                    }
                }

                // A LaserTracker status drives the Radian indicator, matching how
                // InitializeDeviceStatuses lights it.
                if (e.InstrumentType == InstrumentType.LaserTracker)
                {
                    if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        RadianConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress)
                    {
                        RadianConnectionStatusColor = ColorCodingEnum.YellowGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        RadianConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();
                    }
                }

                if (e.InstrumentType == InstrumentType.ProGage)
                {
                    if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        ProGageConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress)
                    {
                        ProGageConnectionStatusColor = ColorCodingEnum.YellowGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        ProGageConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();
                    }
                }

                if (e.InstrumentType == InstrumentType.IScan)
                {
                    if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        IScanConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress)
                    {
                        IScanConnectionStatusColor = ColorCodingEnum.YellowGreen.ToString();
                    }

                    else if (e.InstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        IScanConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Raised every 6000 ms on a thread-pool thread, because the timer has no
        /// SynchronizingObject. The property notifications it causes are therefore raised off the
        /// UI thread.
        /// </summary>
        private void TimerForCheckingPolyWorksOpenStatus_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                CheckIfPolyworksIsRunning();
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Each LADAR frame is passed to DisplayVideoRaw, which does the UI-thread work.
        /// </summary>
        private void LADARHandle_LDVideoStreamEvent(object sender, LDVideoStreamingArgs e)
        {
            try
            {
                DisplayVideoRaw(e);
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }


        #endregion

        #region Port Mode Initializing
        /// <summary>
        /// Runs the setup steps in a fixed order, because later steps overwrite values set by
        /// earlier ones. Each step has its own try/catch, so a failing step is logged and the
        /// following steps still run.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Forest green is the only value this class assigns to InitializationColor;
                // InitializeProgressBar sets it again on a running script.
                InitializationColor = ColorCodingEnum.ForestGreen.ToString();

                // The setter adds its prefix, so the label reads "Previous loop: NA".
                PreviousLoopStatusMessage = "NA";

                // Going through the property also collapses the information area, via the setter.
                DisplayInformationVisibilityChecked = false;

                // In internal mode the live stream checkbox starts ticked and the stream area
                // becomes visible. InitializeDeviceStatuses runs next and sets
                // CameraLiveStreamVisibility again from the instrument list, and that second
                // assignment decides the starting visibility.
                if (MainWindow.APIInternalMode == true)
                {
                    LADARLiveStreamVisibilityChecked = true;
                }
                else
                {
                    LADARLiveStreamVisibilityChecked = false;
                }

                // Runs first among the steps. Besides the instrument rows it creates the connect
                // commands and starts the process-check timer.
                InitializeDeviceStatuses();
                // Sets the idle script defaults before InitializeProgressBar, which may replace
                // them with the state of a script that is already loaded.
                InitializeScriptStatus();
                InitializeMeasureProCommands();
                InitializeInformation();
                // Subscriptions come after the properties have starting values, so events arriving
                // from here on update an already seeded view.
                InitializeEventHandlers();
                // Runs last so that the real state of a loaded or running script replaces the
                // defaults from InitializeScriptStatus.
                InitializeProgressBar();

            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds indicator state in three passes. First every row is hidden and marked red, then
        /// each kind listed in the saved settings is shown, then each kind the tree reports as
        /// connected is marked green. It also creates the instrument commands and starts the
        /// process-check timer.
        /// </summary>
        private void InitializeDeviceStatuses()
        {
            try
            {
                // The reset comes first so that only kinds found in the two loops below end up
                // visible or green.
                LADARInstrumentVisibility = System.Windows.Visibility.Collapsed;
                CameraLiveStreamVisibility = System.Windows.Visibility.Collapsed;
                LADARConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                RadianInstrumentVisibility = System.Windows.Visibility.Collapsed;
                RadianConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                RobotInstrumentVisibility = System.Windows.Visibility.Collapsed;
                RobotConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                RapidScanInstrumentVisibility = System.Windows.Visibility.Collapsed;
                RapidScanConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                PLCInstrumentVisibility = System.Windows.Visibility.Collapsed;
                PLCConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                SPCInstrumentVisibility = System.Windows.Visibility.Collapsed;
                SPCConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                ProGageInstrumentVisibility = System.Windows.Visibility.Collapsed;
                ProGageConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                IScanInstrumentVisibility = System.Windows.Visibility.Collapsed;
                IScanConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                // The PolyWorks row stays hidden until CheckIfPolyworksIsRunning first finds the
                // process.
                PolyWorksInstrumentVisibility = System.Windows.Visibility.Collapsed;
                PolyWorksConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();

                // Only InstrumentType values from the settings are handled here. RapidScan, Robot,
                // PLC and SPC rows are not shown by this loop and become visible only through tree
                // add events.
                foreach (InstrumentType InstrumentType in  MeasureProSetting.MPSettings.InstrumentsAdded)
                {
                    if (InstrumentType == InstrumentType.LADAR)
                    {
                        LADARInstrumentVisibility = System.Windows.Visibility.Visible;
                        CameraLiveStreamVisibility = System.Windows.Visibility.Visible;
                    }

                    else if (InstrumentType == InstrumentType.LaserTracker)
                    {
                        RadianInstrumentVisibility = System.Windows.Visibility.Visible;
                    }

                    else if (InstrumentType == InstrumentType.ComboLTLD)
                    {
                        // A combined unit shows both the LADAR and Radian rows, but unlike a plain
                        // LADAR it does not show the camera stream area.
                        LADARInstrumentVisibility = System.Windows.Visibility.Visible;
                        RadianInstrumentVisibility = System.Windows.Visibility.Visible;
                    }

                    else if (InstrumentType == InstrumentType.ProGage)
                    {
                        ProGageInstrumentVisibility = System.Windows.Visibility.Visible;
                    }

                    else if (InstrumentType == InstrumentType.IScan)
                    {
                        IScanInstrumentVisibility = System.Windows.Visibility.Visible;
                    }
                }

                // The returned list may be null, which skips the green pass. Each entry is checked
                // against both enums, so one instrument can turn on both a primary and a
                // supporting indicator.
                List<Instrument> ConnectedInstrumentList = MainWindowM.TreeModel.GetAllConnectedInstrument();
                if (ConnectedInstrumentList != null)
                {
                    foreach (Instrument Instrument in ConnectedInstrumentList)
                    {
                        switch (Instrument.InstrumentType)
                        {
                            case API.Globals.InstrumentType.LADAR:
                                {
                                    LADARConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.InstrumentType.LaserTracker:
                                {
                                    RadianConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.InstrumentType.ComboLTLD:
                                {
                                    // A combined unit marks both the LADAR and the Radian
                                    // indicators as connected.
                                    LADARConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    RadianConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.InstrumentType.RapidScan:
                                {
                                    RapidScanConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.InstrumentType.ProGage:
                                {
                                    ProGageConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.InstrumentType.IScan:
                                {
                                    IScanConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            // I360Head has no indicator on this panel, so its case changes
                            // nothing.
                            case API.Globals.InstrumentType.I360Head:
                                {

                                    break;
                                }

                        }

                        // Second switch on the same entry: supporting instrument types light the
                        // Robot, PLC and SPC indicators.
                        switch (Instrument.SupportingInstrumentType)
                        {
                            case API.Globals.SupportingInstrumentType.Robot:
                                {
                                    RobotConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.SupportingInstrumentType.PLC:
                                {
                                    PLCConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                            case API.Globals.SupportingInstrumentType.SPC:
                                {
                                    SPCConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                                    break;
                                }
                        }
                    }
                }


                // Each command wraps the matching CommandFunc method below. They are created here
                // rather than in their own initializer, so they exist only if
                // InitializeDeviceStatuses got this far without an exception.
                _LADARInstrumentConnectDisconnectCommand = new DelegateCommand(LADARInstrumentConnectDisconnectCommandFunc);
                _RadianInstrumentConnectDisconnectCommand = new DelegateCommand(RadianInstrumentConnectDisconnectCommandFunc);
                _RobotInstrumentConnectDisconnectCommand = new DelegateCommand(RobotInstrumentConnectDisconnectCommandFunc);
                _RapidScanInstrumentConnectDisconnectCommand = new DelegateCommand(RapidScanInstrumentConnectDisconnectCommandFunc);
                _PLCInstrumentConnectDisconnectCommand = new DelegateCommand(PLCInstrumentConnectDisconnectCommandFunc);
                _SPCInstrumentConnectDisconnectCommand = new DelegateCommand(SPCInstrumentConnectDisconnectCommandFunc);
                _ProGageConnectDisconnectCommand = new DelegateCommand(ProGageConnectDisconnectCommandFunc);
                _IScanConnectDisconnectCommand = new DelegateCommand(IScanConnectDisconnectCommandFunc);
                _MeasureProConnectDisconnectCommand = new DelegateCommand(MeasureProConnectDisconnectCommandFunc);
                _PolyWorksConnectDisconnectCommand = new DelegateCommand(PolyWorksConnectDisconnectCommandFunc);

                // The interval is in milliseconds, so the check runs every six seconds. Setting
                // Enabled already starts the timer and Start does the same, and the first check
                // comes one interval after this point, not immediately.
                TimerForCheckingPolyWorksOpenStatus = new System.Timers.Timer();
                TimerForCheckingPolyWorksOpenStatus.Elapsed += TimerForCheckingPolyWorksOpenStatus_Elapsed;
                TimerForCheckingPolyWorksOpenStatus.Interval = 6000;
                TimerForCheckingPolyWorksOpenStatus.Enabled = true;
                TimerForCheckingPolyWorksOpenStatus.Start();
                logger.Debug("TimerForCheckingPolyWorksOpenStatus starte");
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }

        }

        /// <summary>
        /// Sets the idle script state: no path, a transparent execution indicator, Start offered
        /// and Stop disabled. It also creates the path, Start and Stop commands.
        /// </summary>
        private void InitializeScriptStatus()
        {
            try
            {
                ScriptExecutionColor = "Transparent";
                PreviousLoopStatusColor = ColorCodingEnum.DimGray.ToString();
                // Shown as "Script Node : NA" once the setter adds its prefix.
                ScriptExecutionCurrentNodeName = "NA";

                // Starts empty. ScriptFilePathChooseFunc, InitializeProgressBar or a Loaded or
                // Started script event fill it in.
                SciptFilePathTextBox = String.Empty;
                _ScriptFilePathChooseButton = new DelegateCommand(ScriptFilePathChooseFunc);

                ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                ScriptStopColor = ColorCodingEnum.DimGray.ToString();

                ScriptStartIsEnabled = true;
                ScriptStopIsEnabled = false;

                _ScriptStartButton = new DelegateCommand(ScriptStartFunc);
                _ScriptStopButton = new DelegateCommand(ScripStopFunc);
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }

        }

        /// <summary>
        /// PartNameTextBox starts as an empty string and the command that leaves for the main view
        /// is created. PartNumberTextBox is not set and stays null.
        /// </summary>
        private void InitializeMeasureProCommands()
        {
            try
            {
                PartNameTextBox = "";
                _OpenMPMainGUIButton = new DelegateCommand(OpenMPMainGUIFunc);
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }

        /// <summary>
        /// Subscribes the four event handlers. Destroy removes these same four, so any subscription
        /// added here needs a matching removal there.
        /// </summary>
        private void InitializeEventHandlers()
        {
            try
            {
                MainWindowM.InstrumentConnectionTaskUpdateEvent += MainWindowM_InstrumentConnectionTaskUpdateEvent;
                TreeModel.DataModifiedTaskUpdateEvent += TreeModel_DataModifiedTaskUpdateEvent;
                ScriptHandle.ScriptUpdateEvent += ScriptHandle_ScriptUpdateEvent;

                LADARHandle.LDVideoStreamEvent += LADARHandle_LDVideoStreamEvent;
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }
        /// <summary>
        /// Creates a small placeholder bitmap and points LiveStreaming at it. The constructor
        /// replaces this with a full-size blank frame right after Initialize returns.
        /// </summary>
        private void InitializeInformation()
        {
            try
            {
                WriteableBitmapForLiveStreamin = new WriteableBitmap(100, 100, 96, 96, PixelFormats.Bgr24, null);
                // Assigning through the property raises the change notification, so the view
                // switches to the placeholder at once.
                LiveStreaming = WriteableBitmapForLiveStreamin;
            }

            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }
        private void InitializeProgressBar()
        {
            try
            {
                ProgressBarValue = 0;
                ProgressBarText = 0;
                ProgressBarMaximumValue = 100;

                // Both checks are needed: the handler may not exist yet, and with no loaded script
                // name there are no line counts to show.
                if (MainWindowM.ScriptHandle != null && !String.IsNullOrEmpty(MainWindowM.ScriptHandle.LoadedScriptName))
                {
                    ProgressBarMaximumValue = MainWindowM.ScriptHandle.TotalNumberOfLinesInTheScript;
                    ProgressBarValue = MainWindowM.ScriptHandle.CurrentExceutingLineNumber;
                    ProgressBarText = (ProgressBarValue / ProgressBarMaximumValue) * 100;
                    SciptFilePathTextBox = MainWindowM.ScriptHandle.LoadedScriptFullPath;

                    // A current line above 0 is treated as a script in progress: Stop is offered,
                    // Start is disabled, and the execution indicator is green.
                    if (ProgressBarValue > 0)
                    {
                        ScriptExecutionColor = ColorCodingEnum.ForestGreen.ToString();

                        ScriptStartColor = ColorCodingEnum.DimGray.ToString();
                        ScriptStopColor = ColorCodingEnum.IndianRed.ToString();

                        ScriptStartIsEnabled = false;
                        ScriptStopIsEnabled = true;
                        InitializationColor = ColorCodingEnum.ForestGreen.ToString();

                    }

                    else
                    {
                        ScriptExecutionColor = ColorCodingEnum.YellowGreen.ToString();

                        ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                        ScriptStopColor = ColorCodingEnum.DimGray.ToString();

                        ScriptStartIsEnabled = true;
                        ScriptStopIsEnabled = false;
                    }

                }

            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        #endregion

        #region User Event Functions
        /// <summary>
        /// Starts a script only if the path in the box names an existing file with the .apispt
        /// extension. The path is only checked here; RunScriptWithRet takes no argument.
        /// </summary>
        public void ScriptStartFunc()
        {
            try
            {
                // Path.GetExtension includes the dot, and == compares case-sensitively, so
                // "run.apispt" passes but "run.APISPT" is rejected.
                if (System.IO.File.Exists(SciptFilePathTextBox) && Path.GetExtension(SciptFilePathTextBox) == ".apispt")
                {
                    // On success the buttons switch at once, without waiting for the Started
                    // event, which sets the same values.
                    if (MainWindowM.RunScriptWithRet() == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                            ScriptStartColor = ColorCodingEnum.DimGray.ToString();
                            ScriptStopColor = ColorCodingEnum.IndianRed.ToString();
                            ScriptStartIsEnabled = false;
                            ScriptStopIsEnabled = true;
                    }

                    else
                    {
                        // Any other error code puts both buttons back to the ready state.
                        ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                        ScriptStopColor = ColorCodingEnum.DimGray.ToString();
                        ScriptStartIsEnabled = true;
                        ScriptStopIsEnabled = false;
                    }
                }

                else
                {
                    // A missing file or a wrong extension only shows an information box, and
                    // nothing is run.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpIncorrectScriptFormat,
                        Resources.PopUpMeasureProScriptHandle, MessageBoxButton.OK, MessageBoxImage.Information, true, "ScriptStartFunc");
                }
            }

            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }
        /// <summary>
        /// Asks the main model to stop, then resets the buttons straight away instead of waiting
        /// for a script event.
        /// </summary>
        public void ScripStopFunc()
        {
            try
            {
                // The buttons below are reset only if StopScript returns without throwing; an
                // exception skips straight to the log.
                MainWindowM.StopScript();

                ScriptStartColor = ColorCodingEnum.ForestGreen.ToString();
                ScriptStopColor = ColorCodingEnum.DimGray.ToString();

                // Yellow-green is also the colour a loaded but idle script gets in
                // InitializeProgressBar.
                ScriptExecutionColor = ColorCodingEnum.YellowGreen.ToString();

                ScriptStartIsEnabled = true;
                ScriptStopIsEnabled = false;
            }

            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }
        /// <summary>
        /// Leaves the compact panel for the main view. Outside internal mode the user must pass
        /// CheckPassword(true), so no user name is stored. A cancelled dialog also returns false
        /// and therefore shows the wrong-password box.
        /// </summary>
        public void OpenMPMainGUIFunc()
        {
            try
            {
                #region NewPasswordModel

                if (MainWindow.APIInternalMode == false)
                {
                    // On a machine with no stored password this call shows a set-password dialog
                    // instead, and saving a new password counts as success.
                    if (CheckPassword(true) == true)
                    {
                        MainWindowM.MainWin.VirtualClickCompactModeButton(false);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpWrongPasswordEntered,
                            Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.OK, MessageBoxImage.Error, true, "OpenMPMainGUIFunc");
                    }
                }

                else
                {
                    // Internal mode skips the password check entirely.
                    MainWindowM.MainWin.VirtualClickCompactModeButton(false);
                }              

                #endregion
            }

            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }


        }
        #endregion

        #region Memory Management 
        /// <summary>
        /// Removes the timer's Elapsed handler and the four event handlers added in
        /// InitializeEventHandlers, so later ticks and events no longer reach this object.
        /// </summary>
        public void Destroy()
        {
            try
            {
                // The timer is null if InitializeDeviceStatuses threw before creating it.
                if (TimerForCheckingPolyWorksOpenStatus != null)
                {
                    TimerForCheckingPolyWorksOpenStatus.Elapsed -= TimerForCheckingPolyWorksOpenStatus_Elapsed;
                }

                // These four removals mirror InitializeEventHandlers one for one. If one throws,
                // the removals after it are skipped and the exception is logged.
                MainWindowM.InstrumentConnectionTaskUpdateEvent -= MainWindowM_InstrumentConnectionTaskUpdateEvent;
                TreeModel.DataModifiedTaskUpdateEvent -= TreeModel_DataModifiedTaskUpdateEvent;
                ScriptHandle.ScriptUpdateEvent -= ScriptHandle_ScriptUpdateEvent;
                LADARHandle.LDVideoStreamEvent -= LADARHandle_LDVideoStreamEvent;
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }

        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Shows the PolyWorks row and turns its indicator green when a process with the given name
        /// exists, and turns only the indicator red when none does. Once the process has been seen,
        /// the row stays visible.
        /// </summary>
        private void CheckIfPolyworksIsRunning()
        {
            try
            {
                // GetProcessesByName takes the name without an extension and returns an empty
                // array when nothing matches.
                if (Process.GetProcessesByName("iminspect").Length > 0)
                {
                    // Each value is compared before it is assigned, so a tick that finds nothing
                    // changed raises no notifications.
                    if (PolyWorksInstrumentVisibility != System.Windows.Visibility.Visible)
                    {
                        PolyWorksInstrumentVisibility = System.Windows.Visibility.Visible;
                    }

                    if (PolyWorksConnectionStatusColor != ColorCodingEnum.ForestGreen.ToString())
                    {
                        PolyWorksConnectionStatusColor = ColorCodingEnum.ForestGreen.ToString();
                    }
                }

                else
                {
                    // The row's visibility is not touched when the process is gone, so a
                    // previously shown row stays shown with a red indicator.
                    if (PolyWorksConnectionStatusColor != ColorCodingEnum.IndianRed.ToString())
                    {
                        PolyWorksConnectionStatusColor = ColorCodingEnum.IndianRed.ToString();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }

        }

        /// <summary>
        /// Lets the main model pick a script file and shows the path only if the file exists and
        /// has the .apispt extension. Otherwise the box keeps its previous path.
        /// </summary>
        private void ScriptFilePathChooseFunc()
        {
            try
            {
                string ScriptFilePath = String.Empty;
                // The model's return value replaces the empty starting path.
                ScriptFilePath = MainWindowM.LoadScriptReturnFileLocation(ScriptFilePath);
                // Uses the same case-sensitive extension test as ScriptStartFunc, so any path
                // accepted here also passes that check.
                if (System.IO.File.Exists(ScriptFilePath) && Path.GetExtension(ScriptFilePath) == ".apispt")
                {
                    SciptFilePathTextBox = ScriptFilePath;
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }

        }

        /// <summary>
        /// Checks or sets the password kept under the current user's registry hive. With a
        /// non-empty stored password it shows a check dialog and returns true only for OK plus a
        /// match; cancel or a mismatch returns false at once. Otherwise (no key, no values, no
        /// PassWord value, or an empty one) it shows a set-password dialog and returns true only if
        /// the user clicks OK and the hash is written. Exceptions are logged and give false.
        /// </summary>
        private bool CheckPassword(bool passwordOnly)
        {
            bool retVal = false;
            try
            {
                // Opened writable because a successful check may rewrite a plain stored password
                // as a hash.
                RegistryKey Ragister = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TorneFen\MeasurePro\Users", true);
                InpuPasswordDialog Inpu = null;
                if (Ragister != null)
                {
                    if (Ragister.ValueCount > 0)
                    {
                        if (!passwordOnly)
                        {
                            String.IsNullOrEmpty(Ragister.GetValue("UserName").ToString());
                        }

                        // GetValue returns null when the value is missing, which leads to the
                        // set-password dialog below.
                        if (Ragister.GetValue("PassWord") != null)
                        {
                            string passWord = Ragister.GetValue("PassWord").ToString();
                            if (!String.IsNullOrEmpty(passWord))
                            {
                                // passwordOnly goes to the dialog as well. With true, the
                                // set-password path below stores no user name.
                                Inpu = new InpuPasswordDialog(passwordOnly, "Enter Password to Validate.");
                                Inpu.Owner = MainWindow.Instance;
                                Inpu.ShowDialog();
                                if (Inpu.OkClicked)
                                {
                                    if (PasswordMatches(Inpu.Password, passWord))
                                    {
                                        logger.Info("Password Match");
                                        // A password saved as plain text by an earlier version is replaced by its hash.
                                        if (!passWord.StartsWith(PasswordHashPrefix))
                                        {
                                            // Hashes the entered password with a fresh salt.
                                            // Because it just matched, it is the same password as
                                            // the plain value being replaced.
                                            Ragister.SetValue("PassWord", HashPassword(Inpu.Password));
                                        }
                                        // Returns from inside the try block, so retVal plays no
                                        // part on this path.
                                        return true;
                                    }
                                    else
                                    {
                                        logger.Info("Password isn't a Match");
                                        return false;
                                    }
                                }
                                else
                                {
                                    // Cancelling the check returns false without offering to set a
                                    // new password.
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            logger.Info("Password Entry Not Found.");
                        }
                    }
                    else
                    {
                        logger.Info("Password Entry Not Found.");
                    }
                }
                else
                {
                    logger.Info("Registry Entry Not Found.");
                }

                // Reached only when no usable password exists; the dialog text now asks for a
                // password to save.
                Inpu = new InpuPasswordDialog(passwordOnly, "Set Password To Save");
                Inpu.Owner = MainWindow.Instance;
                Inpu.ShowDialog();
                if (Inpu.OkClicked)
                {
                    // CreateSubKey opens the key if it exists or creates the whole path if it does
                    // not, and the true argument makes it writable.
                    Ragister = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TorneFen\MeasurePro\Users", true);
                    if (Ragister != null)
                    {
                        if (!passwordOnly)
                        {
                            Ragister.SetValue("UserName", Inpu.UserNameTextBox);
                        }

                        // Only the salted hash is written, never the entered text.
                        Ragister.SetValue("PassWord", HashPassword(Inpu.Password));
                        retVal = true;
                    }


                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
            // False unless the set-password path finished writing the hash.
            return retVal;
        }

        // The stored form is the prefix, the salt and the PBKDF2 hash, both in Base64, separated by ':'.
        private const string PasswordHashPrefix = "PBKDF2:";

        /// <summary>
        /// Draws a fresh 16-byte salt from the cryptographic random generator, so hashing the same
        /// password twice gives two different stored strings.
        /// </summary>
        private static string HashPassword(string password)
        {
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            return HashPassword(password, salt);
        }

        /// <summary>
        /// Derives 32 bytes with PBKDF2, SHA-256 and 100000 iterations. A 16-byte salt encodes to
        /// 24 Base64 characters and the 32-byte hash to 44, so a stored value is 7 + 24 + 1 + 44 =
        /// 76 characters long.
        /// </summary>
        private static string HashPassword(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
            {
                return PasswordHashPrefix + Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        // A stored value without the prefix is a plain password saved by an earlier version.
        private static bool PasswordMatches(string password, string stored)
        {
            // A value without the prefix is compared directly with the entered password.
            if (!stored.StartsWith(PasswordHashPrefix))
            {
                return string.Compare(password, stored) == 0;
            }
            // Base64 never contains ':', so the split gives three parts: prefix, salt and hash.
            // parts[1] is the salt.
            string[] parts = stored.Split(':');
            // Derives again with the stored salt and compares the whole string, prefix included.
            // Equal strings mean the entered password is the stored one.
            return string.Compare(HashPassword(password, Convert.FromBase64String(parts[1])), stored) == 0;
        }




        /// <summary>
        /// Toggles the LADAR connection using only the first LADAR instrument from the tree. If it
        /// is connected, the user confirms and the disconnect runs on the calling thread. Otherwise
        /// the connect runs as a background task so the caller is not blocked. A null or empty list
        /// does nothing.
        /// </summary>
        private void LADARInstrumentConnectDisconnectCommandFunc()
        {

            try
            {
                List<Instrument> InstList = MainWindowM.TreeModel.GetAllConnectedInstrument(API.Globals.InstrumentType.LADAR);
                if (InstList != null && InstList.Count > 0)
                {
                    // The branch is chosen from the first entry's IsDeviceConnected flag. Further
                    // entries of the same type are ignored.
                    if (InstList[0].IsDeviceConnected == true)
                    {
                        // Option to disconnect
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWishToDisconnectLADAR,
                      Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, true, "LADARInstrumentConnectDisconnectCommandFunc") ==
                    MessageBoxResult.Yes)
                        {
                            // Passes the fixed name "LADAR" rather than the entry's display name,
                            // unlike the LaserTracker command below.
                            MainWindowM.LRDisconnect("LADAR");
                        }

                    }
                    else
                    {
                        // new Task followed by Start queues the connect on the thread pool. This
                        // method returns before the connect finishes.
                        Task task = new Task(() =>
                        {
                            MainWindowM.LRConnect("LADAR");
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Same toggle pattern as the LADAR command, applied to the first LaserTracker entry and
        /// addressed by its DisplayName.
        /// </summary>
        private void RadianInstrumentConnectDisconnectCommandFunc()
        {
            try
            {
                List<Instrument> InstList = MainWindowM.TreeModel.GetAllConnectedInstrument(API.Globals.InstrumentType.LaserTracker);
                if (InstList != null && InstList.Count > 0)
                {
                    if (InstList[0].IsDeviceConnected == true)
                    {
                        // Option to disconnect
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWishToDisconnectLaserTracker,
                      Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, true, "RadianInstrumentConnectDisconnectCommandFunc") ==
                    MessageBoxResult.Yes)
                        {
                            // Disconnecting uses the display name of the entry that was just
                            // checked.
                            MainWindowM.LaserTrackerDisconnect(InstList[0].DisplayName);
                        }

                    }
                    else
                    {
                        Task task = new Task(() =>
                        {
                            // The lambda captures InstList, so it connects the same first entry
                            // that was checked above.
                            MainWindowM.LaserTrackerConnect(InstList[0].DisplayName);
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes straight to the main model's robot command, with no parameter, confirmation step
        /// or local exception handling.
        /// </summary>
        private void RobotInstrumentConnectDisconnectCommandFunc()
        {
            MainWindowM.ConnectRobotCommand.Execute(null);
        }

        /// <summary>
        /// Calls the main model's RapidScan connect routine directly, without the connected-state
        /// check the other commands make.
        /// </summary>
        private void RapidScanInstrumentConnectDisconnectCommandFunc()
        {
            MainWindowM.RSConnectCommandFunc();
        }

        /// <summary>
        /// Same toggle pattern, applied to the first entry whose supporting type is PLC.
        /// </summary>
        private void PLCInstrumentConnectDisconnectCommandFunc()
        {
            try
            {
                List<Instrument> InstList = MainWindowM.TreeModel.GetAllConnectedInstrument(API.Globals.SupportingInstrumentType.PLC);
                if (InstList != null && InstList.Count > 0)
                {
                    if (InstList[0].IsDeviceConnected == true)
                    {
                        // Option to disconnect
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWishToDisconnectPLC,
                      Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, true, "PLCInstrumentConnectDisconnectCommandFunc") ==
                    MessageBoxResult.Yes)
                        {
                            // Confirmed disconnects run on the calling thread, while connects
                            // below go to a background task.
                            MainWindowM.DisconnectPLC();
                        }

                    }
                    else
                    {
                        Task task = new Task(() =>
                        {
                            MainWindowM.ConnectPLC();
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to the first entry whose supporting type is SPC.
        /// </summary>
        private void SPCInstrumentConnectDisconnectCommandFunc()
        {
            try
            {
                List<Instrument> InstList = MainWindowM.TreeModel.GetAllConnectedInstrument(API.Globals.SupportingInstrumentType.SPC);
                if (InstList != null && InstList.Count > 0)
                {
                    if (InstList[0].IsDeviceConnected == true)
                    {
                        // Option to disconnect
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWishToDisconnectSPC,
                      Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, true, "SPCInstrumentConnectDisconnectCommandFunc") ==
                    MessageBoxResult.Yes)
                        {
                            MainWindowM.DisconnectSPC();
                        }

                    }
                    else
                    {
                        Task task = new Task(() =>
                        {
                            MainWindowM.ConnectSPC();
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to the first ProGage entry.
        /// </summary>
        private void ProGageConnectDisconnectCommandFunc()
        {
            try
            {
                List<Instrument> InstList = MainWindowM.TreeModel.GetAllConnectedInstrument(API.Globals.InstrumentType.ProGage);
                if (InstList != null && InstList.Count > 0)
                {
                    if (InstList[0].IsDeviceConnected == true)
                    {
                        // Option to disconnect
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWishToDisconnectProGage,
                      Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, true, "ProGageConnectDisconnectCommandFunc") ==
                    MessageBoxResult.Yes)
                        {
                            MainWindowM.DisconnectProGage();
                        }

                    }
                    else
                    {
                        Task task = new Task(() =>
                        {
                            MainWindowM.ConnectProGage();
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// Same toggle pattern, applied to the first IScan entry.
        /// </summary>
        private void IScanConnectDisconnectCommandFunc()
        {
            try
            {
                List<Instrument> InstList = MainWindowM.TreeModel.GetAllConnectedInstrument(API.Globals.InstrumentType.IScan);
                if (InstList != null && InstList.Count > 0)
                {
                    if (InstList[0].IsDeviceConnected == true)
                    {
                        // Option to disconnect
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWishToDisconnectIScan,
                      Resources.PopUpMeasureProCompactModeHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, true, "IScanConnectDisconnectCommandFunc") ==
                    MessageBoxResult.Yes)
                        {
                            MainWindowM.DisconnectIScan();
                        }

                    }
                    else
                    {
                        Task task = new Task(() =>
                        {
                            // The connect call takes a flag, which this command passes as true.
                            MainWindowM.ConnectIScan(true);
                        });
                        task.Start();
                    }
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }

        private void MeasureProConnectDisconnectCommandFunc()
        {
        }

        private void PolyWorksConnectDisconnectCommandFunc()
        {
            try
            {
                // PolyWorks is a host program that the status timer shows as running or not; the
                // button starts it when it is not running. The program holds no connection to it,
                // so there is nothing to disconnect.
                if (Process.GetProcessesByName("iminspect").Length == 0)
                {
                    // The process start runs on the thread pool. The indicator turns green only
                    // when a later timer tick finds the process.
                    Task task = new Task(() =>
                    {
                        MainWindowM.TreeModel.StartPolyWorksProcess();
                    });
                    task.Start();
                }
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
        }
        private void ConnectDisconnectHandle()
        {
        }

        /// <summary>
        /// Copies one raw frame into the shared buffer and publishes it. Rows are treated as packed
        /// 24-bit BGR, so the stride is width × 3: a 640 × 480 frame writes 1920-byte rows from the
        /// top-left corner and leaves the rest of the larger buffer unchanged. Returns false only
        /// when an exception reaches the catch here.
        /// </summary>
        private bool DisplayVideoRaw(LDVideoStreamingArgs e)
        {
            try
            {
                // A WriteableBitmap can only be used from the thread that owns it, so the write
                // happens inside InvokeUIAction.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // AddDirtyRect is valid only between Lock and Unlock, and the lock also keeps
                    // the display from reading the buffer halfway through a frame.
                    _LiveStreamingLocal.Lock();
                    // The source rectangle and stride come from the frame's reported size, so the
                    // byte array must hold at least width × 3 × height bytes.
                    _LiveStreamingLocal.WritePixels(new Int32Rect(0, 0, (int)e.ImageWidth, (int)e.ImageHeight), e.ByteArray, (int)(e.ImageWidth) * 3, 0);
                    // Marks only the frame's area as changed, so the display refreshes just that
                    // region.
                    _LiveStreamingLocal.AddDirtyRect(new Int32Rect(0, 0, (int)e.ImageWidth, (int)e.ImageHeight));
                    // Assigning the same object each frame still raises PropertyChanged, because
                    // the LiveStreaming setter has no equality check.
                    LiveStreaming = _LiveStreamingLocal;
                    _LiveStreamingLocal.Unlock();
                }, false);
            }
            catch (Exception Ex)
            {
                logger.Error("Exception Message: " + Ex.Message);
                logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                return false;
            }
            return true;
        }
        #endregion


        #region Properties
        /// <summary>
        /// Colour name for the initialisation indicator. Like most setters in this class it stores
        /// the value and raises the notification without checking for a change.
        /// </summary>
        public string InitializationColor
        {
            get
            {
                return _InitializationColor;
            }
            set
            {
                try
                {
                    
                        _InitializationColor = value;
                        RaisedPropertyChanged("InitializationColor");
                    
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _InitializationColor: " + _InitializationColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Execution indicator colour name. It is Transparent before any script, yellow-green on
        /// Started, Run, Stop and idle-loaded, forest green on completion or a script found running
        /// at start-up, and indian red on Error or Aborted.
        /// </summary>
        public string ScriptExecutionColor
        {
            get
            {
                return _ScriptExecutionColor;
            }
            set
            {
                try
                {

                    _ScriptExecutionColor = value;
                        RaisedPropertyChanged("ScriptExecutionColor");
                    
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _ScriptExecutionColor: " + _ScriptExecutionColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// The setter stores "Script Node : " plus the value, so reading it back returns the
        /// prefixed text. A null value leaves just the prefix.
        /// </summary>
        public string ScriptExecutionCurrentNodeName
        {
            get
            {
                return _ScriptExecutionCurrentNodeName;
            }
            set
            {
                try
                {

                    _ScriptExecutionCurrentNodeName = "Script Node : " + value;
                        RaisedPropertyChanged("ScriptExecutionCurrentNodeName");
                    
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _ScriptExecutionCurrentNodeName: " + _ScriptExecutionCurrentNodeName);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Set in this class only by InitializeScriptStatus, to dim grey.
        /// </summary>
        public string PreviousLoopStatusColor
        {
            get
            {
                return _PreviousLoopStatusColor;
            }
            set
            {
                try
                {
                    _PreviousLoopStatusColor = value;
                        RaisedPropertyChanged("PreviousLoopStatusColor");
                    
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _PreviousLoopStatusColor: " + _PreviousLoopStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// The setter adds "Previous loop: ", so the value read back is never the value assigned.
        /// </summary>
        public string PreviousLoopStatusMessage
        {
            get
            {
                return _PreviousLoopStatusMessage;
            }
            set
            {
                try
                {
                    _PreviousLoopStatusMessage = "Previous loop: " + value;
                        RaisedPropertyChanged("PreviousLoopStatusMessage");
                    
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _PreviousLoopStatusMessage: " + _PreviousLoopStatusMessage);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Visible when settings list a LADAR or combined unit or a LADAR add event arrives.
        /// Collapsed at reset and on a LADAR delete event.
        /// </summary>
        public System.Windows.Visibility LADARInstrumentVisibility
        {
            get
            {
                return _LADARInstrumentVisibility;
            }
            set
            {
                try
                {
                    _LADARInstrumentVisibility = value;
                    RaisedPropertyChanged("LADARInstrumentVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _LADARInstrumentVisibility: " + _LADARInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// LADAR indicator colour. It is set from the connected list at start-up and from LADAR
        /// connection events after that.
        /// </summary>
        public string LADARConnectionStatusColor
        {
            get
            {
                return _LADARConnectionStatusColor;
            }
            set
            {
                try
                {
                    _LADARConnectionStatusColor = value;
                    RaisedPropertyChanged("LADARConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _LADARConnectionStatusColor: " + _LADARConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Visible for LaserTracker and combined units from settings, and on LaserTracker add
        /// events.
        /// </summary>
        public System.Windows.Visibility RadianInstrumentVisibility
        {
            get
            {
                return _RadianInstrumentVisibility;
            }
            set
            {
                try
                {
                    _RadianInstrumentVisibility = value;
                    RaisedPropertyChanged("RadianInstrumentVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _RadianInstrumentVisibility: " + _RadianInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Radian indicator colour, updated from LaserTracker connection events and set for
        /// LaserTracker or combined units at start-up.
        /// </summary>
        public string RadianConnectionStatusColor
        {
            get
            {
                return _RadianConnectionStatusColor;
            }
            set
            {
                try
                {
                    _RadianConnectionStatusColor = value;
                    RaisedPropertyChanged("RadianConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _RadianConnectionStatusColor: " + _RadianConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Shown only through tree add events for a Robot supporting instrument.
        /// </summary>
        public System.Windows.Visibility RobotInstrumentVisibility
        {
            get
            {
                return _RobotInstrumentVisibility;
            }
            set
            {
                try
                {
                    _RobotInstrumentVisibility = value;
                    RaisedPropertyChanged("RobotInstrumentVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _RobotInstrumentVisibility: " + _RobotInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Turns green only at start-up from the connected list. The connection event handler in
        /// this class does not update it.
        /// </summary>
        public string RobotConnectionStatusColor
        {
            get
            {
                return _RobotConnectionStatusColor;
            }
            set
            {
                try
                {
                    _RobotConnectionStatusColor = value;
                    RaisedPropertyChanged("RobotConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _RobotConnectionStatusColor: " + _RobotConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Shown only through tree add events, since the settings loop does not include RapidScan.
        /// </summary>
        public System.Windows.Visibility RapidScanInstrumentVisibility
        {
            get
            {
                return _RapidScanInstrumentVisibility;
            }
            set
            {
                try
                {
                    _RapidScanInstrumentVisibility = value;
                    RaisedPropertyChanged("RapidScanInstrumentVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _RapidScanInstrumentVisibility: " + _RapidScanInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Set green only at start-up. Connection events handled in this class do not include
        /// RapidScan.
        /// </summary>
        public string RapidScanConnectionStatusColor
        {
            get
            {
                return _RapidScanConnectionStatusColor;
            }
            set
            {
                try
                {
                    _RapidScanConnectionStatusColor = value;
                    RaisedPropertyChanged("RapidScanConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _RapidScanConnectionStatusColor: " + _RapidScanConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Shown only through tree add events for a PLC supporting instrument.
        /// </summary>
        public System.Windows.Visibility PLCInstrumentVisibility
        {
            get
            {
                return _PLCInstrumentVisibility;
            }
            set
            {
                try
                {
                    _PLCInstrumentVisibility = value;
                    RaisedPropertyChanged("PLCInstrumentVisibility");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _RapidScanConnectionStatusColor: " + _RapidScanConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Green only if the PLC is in the connected list at start-up.
        /// </summary>
        public string PLCConnectionStatusColor
        {
            get
            {
                return _PLCConnectionStatusColor;
            }
            set
            {
                try
                {
                    _PLCConnectionStatusColor = value;
                    RaisedPropertyChanged("PLCConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _PLCConnectionStatusColor: " + _PLCConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Shown only through tree add events for an SPC supporting instrument.
        /// </summary>
        public System.Windows.Visibility SPCInstrumentVisibility
        {
            get
            {
                return _SPCInstrumentVisibility;
            }
            set
            {
                try
                {
                    _SPCInstrumentVisibility = value;
                    RaisedPropertyChanged("SPCInstrumentVisibility");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _SPCInstrumentVisibility: " + _SPCInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Green only if the SPC is in the connected list at start-up.
        /// </summary>
        public string SPCConnectionStatusColor
        {
            get
            {
                return _SPCConnectionStatusColor;
            }
            set
            {
                try
                {
                    _SPCConnectionStatusColor = value;
                    RaisedPropertyChanged("SPCConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _SPCConnectionStatusColor: " + _SPCConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Visible when ProGage is in the settings list or a ProGage add event arrives.
        /// </summary>
        public System.Windows.Visibility ProGageInstrumentVisibility
        {
            get
            {
                return _ProGageInstrumentVisibility;
            }
            set
            {
                try
                {
                    _ProGageInstrumentVisibility = value;
                    RaisedPropertyChanged("ProGageInstrumentVisibility");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _ProGageInstrumentVisibility: " + _ProGageInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Updated from ProGage connection events and from the connected list at start-up.
        /// </summary>
        public string ProGageConnectionStatusColor
        {
            get
            {
                return _ProGageConnectionStatusColor;
            }
            set
            {
                try
                {
                    _ProGageConnectionStatusColor = value;
                    RaisedPropertyChanged("ProGageConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _ProGageConnectionStatusColor: " + _ProGageConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Visible when IScan is in the settings list or an IScan add event arrives.
        /// </summary>
        public System.Windows.Visibility IScanInstrumentVisibility
        {
            get
            {
                return _IScanInstrumentVisibility;
            }
            set
            {
                try
                {
                    _IScanInstrumentVisibility = value;
                    RaisedPropertyChanged("IScanInstrumentVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _IScanInstrumentVisibility: " + _IScanInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Updated from IScan connection events and from the connected list at start-up.
        /// </summary>
        public string IScanConnectionStatusColor
        {
            get
            {
                return _IScanConnectionStatusColor;
            }
            set
            {
                try
                {
                    _IScanConnectionStatusColor = value;
                    RaisedPropertyChanged("IScanConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _IScanConnectionStatusColor: " + _IScanConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Made visible by CheckIfPolyworksIsRunning the first time the process is found. Nothing
        /// in this class collapses it after the reset in InitializeDeviceStatuses.
        /// </summary>
        public System.Windows.Visibility PolyWorksInstrumentVisibility
        {
            get
            {
                return _PolyWorksInstrumentVisibility;
            }
            set
            {
                try
                {
                    _PolyWorksInstrumentVisibility = value;
                    RaisedPropertyChanged("PolyWorksInstrumentVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _PolyWorksInstrumentVisibility: " + _PolyWorksInstrumentVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Green while the process exists and red otherwise, refreshed every six seconds by the
        /// timer.
        /// </summary>
        public string PolyWorksConnectionStatusColor
        {
            get
            {
                return _PolyWorksConnectionStatusColor;
            }
            set
            {
                try
                {
                    _PolyWorksConnectionStatusColor = value;
                    RaisedPropertyChanged("PolyWorksConnectionStatusColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _PolyWorksConnectionStatusColor: " + _PolyWorksConnectionStatusColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// The command properties below only return their backing fields. They have no setters and
        /// raise no notification, so a binding sees the value present when it first reads them.
        /// </summary>
        public ICommand LADARInstrumentConnectDisconnectCommand
        {
            get
            {
                return _LADARInstrumentConnectDisconnectCommand;
            }
        }
        public ICommand RadianInstrumentConnectDisconnectCommand
        {
            get
            {
                return _RadianInstrumentConnectDisconnectCommand;
            }
        }
        public ICommand RobotInstrumentConnectDisconnectCommand
        {
            get
            {
                return _RobotInstrumentConnectDisconnectCommand;
            }
        }
        public ICommand RapidScanInstrumentConnectDisconnectCommand
        {
            get
            {
                return _RapidScanInstrumentConnectDisconnectCommand;
            }
        }
        public ICommand PLCInstrumentConnectDisconnectCommand
        {
            get
            {
                return _PLCInstrumentConnectDisconnectCommand;
            }
        }
        public ICommand SPCInstrumentConnectDisconnectCommand
        {
            get
            {
                return _SPCInstrumentConnectDisconnectCommand;
            }
        }
        public ICommand ProGageConnectDisconnectCommand
        {
            get
            {
                return _ProGageConnectDisconnectCommand;
            }
        }
        public ICommand IScanConnectDisconnectCommand
        {
            get
            {
                return _IScanConnectDisconnectCommand;
            }
        }
        public ICommand MeasureProConnectDisconnectCommand
        {
            get
            {
                return _MeasureProConnectDisconnectCommand;
            }
        }
        public ICommand PolyWorksConnectDisconnectCommand
        {
            get
            {
                return _PolyWorksConnectDisconnectCommand;
            }
        }

        /// <summary>
        /// The value ScriptStartFunc checks before starting a script. Loaded and Started events
        /// overwrite it with the path they carry.
        /// </summary>
        public string SciptFilePathTextBox
        {
            get
            {
                return _SciptFilePathTextBox;
            }
            set
            {
                try
                {
                    
                        _SciptFilePathTextBox = value;
                        RaisedPropertyChanged("SciptFilePathTextBox");
                    
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _SciptFilePathTextBox: " + _SciptFilePathTextBox);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Runs ScriptFilePathChooseFunc, which keeps the current path unless the chosen file
        /// passes the existence and extension check.
        /// </summary>
        public ICommand ScriptFilePathChooseButton
        {
            get
            {
                return _ScriptFilePathChooseButton;
            }
        }

        /// <summary>
        /// Runs ScriptStartFunc. Whether it can be clicked follows ScriptStartIsEnabled in the
        /// view, not the command itself.
        /// </summary>
        public ICommand ScriptStartButton
        {
            get
            {
                return _ScriptStartButton;
            }
        }
        public ICommand ScriptStopButton
        {
            get
            {
                return _ScriptStopButton;
            }
        }

        public string ScriptStartStopContent
        {
            get
            {
                return _ScriptStartStopContent;
            }
            set
            {
                try
                {
                    _ScriptStartStopContent = value;
                    RaisedPropertyChanged("ScriptStartStopContent");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _ScriptStartStopContent: " + _ScriptStartStopContent);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Forest green when Start is offered and dim grey when it is not. It is set together with
        /// ScriptStartIsEnabled everywhere except Run updates, which change only the enabled flags.
        /// </summary>
        public string ScriptStartColor
        {
            get
            {
                return _ScriptStartColor;
            }
            set
            {
                try
                {
                    _ScriptStartColor = value;
                    RaisedPropertyChanged("ScriptStartColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _ScriptStartColor: " + _ScriptStartColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Indian red when Stop is offered and dim grey otherwise, in step with
        /// ScriptStopIsEnabled.
        /// </summary>
        public string ScriptStopColor
        {
            get
            {
                return _ScriptStopColor;
            }
            set
            {
                try
                {
                    _ScriptStopColor = value;
                    RaisedPropertyChanged("ScriptStopColor");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _ScriptStopColor: " + _ScriptStopColor);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Unlike most setters here, this one returns early when the value is unchanged, so
        /// repeated Run updates raise no notifications.
        /// </summary>
        public bool ScriptStartIsEnabled
        {
            get
            {
                return _ScriptStartIsEnabled;
            }
            set
            {
                try
                {
                    if (_ScriptStartIsEnabled == value)
                        return;
                    _ScriptStartIsEnabled = value;
                    RaisedPropertyChanged("ScriptStartIsEnabled");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _ScriptStartIsEnabled: " + _ScriptStartIsEnabled.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Same early return as ScriptStartIsEnabled, so repeated identical assignments raise no
        /// notifications.
        /// </summary>
        public bool ScriptStopIsEnabled
        {
            get
            {
                return _ScriptStopIsEnabled;
            }
            set
            {
                try
                {
                    if (_ScriptStopIsEnabled == value) return;
                    _ScriptStopIsEnabled = value;
                    RaisedPropertyChanged("ScriptStopIsEnabled");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _ScriptStopIsEnabled: " + _ScriptStopIsEnabled.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        public string PartNameTextBox
        {
            get
            {
                return _PartNameTextBox;
            }
            set
            {
                try
                {

                    _PartNameTextBox = value;
                    RaisedPropertyChanged("PartNameTextBox");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _PartNameTextBox: " + _PartNameTextBox);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Runs OpenMPMainGUIFunc, which may show a password dialog before handing over to the main
        /// window.
        /// </summary>
        public ICommand OpenMPMainGUIButton
        {
            get
            {
                return _OpenMPMainGUIButton;
            }
        }

        public string PartNumberTextBox
        {
            get
            {
                return _PartNumberTextBox;
            }
            set
            {
                try
                {

                    _PartNumberTextBox = value;
                    RaisedPropertyChanged("PartNumberTextBox");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value + ", _PartNumberTextBox: " + _PartNumberTextBox);
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Normally driven by DisplayInformationVisibilityChecked rather than set directly.
        /// </summary>
        public System.Windows.Visibility DisplayInformationVisibility
        {
            get
            {
                return _DisplayInformationVisibility;
            }
            set
            {
                try
                {
                    _DisplayInformationVisibility = value;
                    RaisedPropertyChanged("DisplayInformationVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _DisplayInformationVisibility: " + _DisplayInformationVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Shared by the live stream checkbox and the LADAR start-up, add and delete logic.
        /// Whichever assigns last decides, and those other routes do not change the checkbox state.
        /// </summary>
        public System.Windows.Visibility CameraLiveStreamVisibility
        {
            get
            {
                return _CameraLiveStreamVisibility;
            }
            set
            {
                try
                {
                    _CameraLiveStreamVisibility = value;
                    RaisedPropertyChanged("CameraLiveStreamVisibility");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _CameraLiveStreamVisibility: " + _CameraLiveStreamVisibility.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// The image the view shows: first the placeholder, then the blank full-size bitmap from
        /// the constructor, then _LiveStreamingLocal from the first frame onward.
        /// </summary>
        public WriteableBitmap LiveStreaming
        {
            get
            {
                return _LiveStreaming;
            }
            set
            {
                try
                {

                    _LiveStreaming = value;
                    RaisedPropertyChanged("LiveStreaming");
                }
                catch (Exception Ex)
                {
                    // Both value and the field are reference types that may be null, so ToString
                    // is called through the null-conditional operator here.
                    logger.Error("Exception Input Details: Value" + value?.ToString() + ", _LiveStreaming: " + _LiveStreaming?.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Current executed line number. It is reset to 0 when a script is loaded or started, and
        /// read back by InitializeProgressBar to decide whether a script is running.
        /// </summary>
        public double ProgressBarValue
        {
            get
            {
                return _ProgressBarValue;
            }
            set
            {
                try
                {
                    _ProgressBarValue = value;
                    RaisedPropertyChanged("ProgressBarValue");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _ProgressBarValue: " + _ProgressBarValue.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Total line count of the script. It is 100 when no script is loaded, and otherwise taken
        /// from the script handler or parsed from a Loaded or Started event.
        /// </summary>
        public double ProgressBarMaximumValue
        {
            get
            {
                return _ProgressBarMaximumValue;
            }
            set
            {
                try
                {
                    _ProgressBarMaximumValue = value;
                    RaisedPropertyChanged("ProgressBarMaximumValue");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _ProgressBarMaximumValue: " + _ProgressBarMaximumValue.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        /// <summary>
        /// Percentage of lines executed as a number: 60 of 240 lines gives 25.
        /// </summary>
        public double ProgressBarText
        {
            get
            {
                return _ProgressBarText;
            }
            set
            {
                try
                {
                    _ProgressBarText = value;
                    RaisedPropertyChanged("ProgressBarText");

                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _ProgressBarText: " + _ProgressBarText.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Stores the flag, then maps true to Visible and false to Collapsed. The visibility
        /// notification is raised before this property's own notification.
        /// </summary>
        public bool DisplayInformationVisibilityChecked
        {
            get
            {
                return _DisplayInformationVisibilityChecked;
            }
            set
            {
                try
                {

                    _DisplayInformationVisibilityChecked = value;

                    if (value)
                    {
                        DisplayInformationVisibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        DisplayInformationVisibility = System.Windows.Visibility.Collapsed;
                    }

                    RaisedPropertyChanged("DisplayInformationVisibilityChecked");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _DisplayInformationVisibilityChecked: " + _DisplayInformationVisibilityChecked.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
 
        /// <summary>
        /// Maps the checkbox onto CameraLiveStreamVisibility in the same way. It does not check
        /// whether a LADAR is present, so ticking it shows the stream area even with no LADAR
        /// configured.
        /// </summary>
        public bool LADARLiveStreamVisibilityChecked
        {
            get
            {
                return _LADARLiveStreamVisibilityChecked;
            }
            set
            {
                try
                {

                    _LADARLiveStreamVisibilityChecked = value;

                    if (value)
                    {
                        CameraLiveStreamVisibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        CameraLiveStreamVisibility = System.Windows.Visibility.Collapsed;
                    }

                    RaisedPropertyChanged("LADARLiveStreamVisibilityChecked");
                }
                catch (Exception Ex)
                {
                    logger.Error("Exception Input Details: Value" + value.ToString() + ", _LADARLiveStreamVisibilityChecked: " + _LADARLiveStreamVisibilityChecked.ToString());
                    logger.Error("Exception Message: " + Ex.Message);
                    logger.Error("Exception Stack Trace: " + Ex.StackTrace);
                }
            }
        }
        #endregion

    }

}
