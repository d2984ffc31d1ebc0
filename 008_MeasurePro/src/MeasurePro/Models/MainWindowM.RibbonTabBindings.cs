/*
 * Builds the ribbon's command objects and manages the main window's cursor. Each InitializeBinding
 * method fills one group of command fields with a DelegateCommand whose action calls
 * ExecuteUICommand with a command name and, for some commands, an object array of arguments, so
 * every button goes through one named dispatcher. The arguments are built inside the lambdas, so a
 * new array is made on each click. SetToolGrid stores the grid that the cursor methods later use,
 * and InitializeInstConnectionStatuses creates empty connection-status maps for LADAR and laser
 * tracker instruments.
 */
using API;
using API.Globals;
using IxMilia.Iges;
using IxMilia.Iges.Entities;
using LadarInterfaceCSharpWrapper;
using MeasurePro;
using MeasurePro.DialoguesModels;
using MeasurePro.Properties;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Newtonsoft.Json;
using RapidScanInterfaceCSharpWrapper;
using RobotInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        // Binding for main window menus
        // IScanLite
        private void InitializeBindingiScanLite()
        {
            // Every method in this group uses the same try/catch, which logs the message and stack
            // trace and then swallows the exception; if an assignment throws, the commands after
            // it in the same block stay unassigned.
            try
            {
                // Both connect buttons send the same command name and differ only in the single
                // boolean argument, so the dispatcher decides handheld or tracker from that flag.
                _IScanHandheldConnectCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Connect", new List<object>() { true }.ToArray()); });     // Handheld
                _IScanTrackerConnectCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Connect", new List<object>() { false }.ToArray()); });      // Tracker
                _IScanDisconnectCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Disconnect"); });
                // Both scan buttons share "iScanLite Start Scan" and pass the scan mode as the
                // only argument: MarkPoint here and LaserPoint on the next line.
                _IScanScanMarkPointCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Start Scan", new List<object>() { IScanLiteScanMode.MarkPoint }.ToArray()); });
                _IScanScanLaserCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Start Scan", new List<object>() { IScanLiteScanMode.LaserPoint }.ToArray()); });
                _IScanStopScanCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Stop Scan"); });
                _IScanConfigurationCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Configuration"); });
                _IScanShowHideMarkPointsCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Toggle Marks"); });
                _IScanClearMarkPointsCommand = new DelegateCommand(() => { ExecuteUICommand("iScanLite Clear Marks"); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the Home tab's commands: adding instruments, project file actions, point cloud
        /// selection tools and compact mode.
        /// </summary>
        private void InitializeBindingHome()
        {
            try
            {
                // Main instruments go through "Add Instrument" with an InstrumentType value, while
                // robot, PLC, SPC, linear rail and I360 head go through "Add Supporting
                // Instrument" with a SupportingInstrumentType value, so the enum in the argument
                // has to match the command name.
                _AddLADARInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Instrument", new List<object>() { InstrumentType.LADAR }.ToArray()); });
                _AddLaserTrackerInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Instrument", new List<object>() { InstrumentType.LaserTracker }.ToArray()); });
                _AddRapidScanInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Instrument", new List<object>() { InstrumentType.RapidScan }.ToArray()); });
                _AddRobotInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Supporting Instrument", new List<object>() { SupportingInstrumentType.Robot }.ToArray()); });
                _AddComboInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Instrument", new List<object>() { InstrumentType.ComboLTLD }.ToArray()); });
                _AddPLCInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Supporting Instrument", new List<object>() { SupportingInstrumentType.PLC }.ToArray()); });
                _AddSPCInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Supporting Instrument", new List<object>() { SupportingInstrumentType.SPC }.ToArray()); });
                _AddLinearRailInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Supporting Instrument", new List<object>() { SupportingInstrumentType.LinearRail }.ToArray()); });
                _AddProGageInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Instrument", new List<object>() { InstrumentType.ProGage }.ToArray()); });
                _AddI360HeadInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Supporting Instrument", new List<object>() { SupportingInstrumentType.I360Head }.ToArray()); });
                _AddIScanInstrumentCommand = new DelegateCommand(() => { ExecuteUICommand("Add Instrument", new List<object>() { InstrumentType.IScan }.ToArray()); });

                // New Project passes two arguments, an empty string followed by true, while open,
                // save and save-as below pass only the empty string.
                _NewProjectCommand = new DelegateCommand(() => { ExecuteUICommand("New Project Button", new List<object>() { "", true }.ToArray()); });
                _OpenProjectCommand = new DelegateCommand(() => { ExecuteUICommand("Load MeasurePro Project", new List<object>() { "" }.ToArray()); });
                _SaveProjectCommand = new DelegateCommand(() => { ExecuteUICommand("Save MeasurePro Project", new List<object>() { "" }.ToArray()); });
                _SaveProjectAsCommand = new DelegateCommand(() => { ExecuteUICommand("Save MeasurePro Project As", new List<object>() { "" }.ToArray()); });
                _ProjectSettingsCommand = new DelegateCommand(() => { ExecuteUICommand("Project Settings Menu"); });
                _DeleteSelectionCommand = new DelegateCommand(() => { ExecuteUICommand("Delete Selection"); });
                _ReverseSelectionCommand = new DelegateCommand(() => { ExecuteUICommand("Reverse Selection"); });
                _SaveSelectionCommand = new DelegateCommand(() => { ExecuteUICommand("Save Selection"); });
                _CreateNewFromSelectionCommand = new DelegateCommand(() => { ExecuteUICommand("Create New From Selection"); });
                // Opens the selection menu with a single false argument; the value is fixed for
                // this button.
                _PCSelectionCommand = new DelegateCommand(() => { ExecuteUICommand("Open Selection Menu", new List<object>() { false }.ToArray()); });
                // Enable and disable share one command name and pass true or false as the only
                // argument, so the dispatcher sets the mode from that flag.
                _CompactModeEnableCommand = new DelegateCommand(() => { ExecuteUICommand("Enable Compact Mode", new List<object>() { true }.ToArray()); });
                _CompactModeDisableCommand = new DelegateCommand(() => { ExecuteUICommand("Enable Compact Mode", new List<object>() { false }.ToArray()); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the View tab's commands: wire frame on/off, the three CAD move buttons, annotation
        /// templates and the geometry controls toggle.
        /// </summary>
        private void InitializeBindingView()
        {
            try
            {
                _WireFrameEnableCommand = new DelegateCommand(() => { ExecuteUICommand("Enable Wire Frame", new List<object>() { true }.ToArray()); });
                _WireFrameDisableCommand = new DelegateCommand(() => { ExecuteUICommand("Enable Wire Frame", new List<object>() { false }.ToArray()); });

                // Move CAD takes two booleans: Enable sends (true, true), Disable sends (false,
                // true) and Toggle sends (false, false). Enable and Disable differ only in the
                // first flag and Toggle differs from Disable only in the second, so the handler
                // has to read both flags to tell the three buttons apart.
                _MoveCADEnableCommand = new DelegateCommand(() => { ExecuteUICommand("Move CAD", new List<object>() { true, true }.ToArray()); });
                _MoveCADDisableCommand = new DelegateCommand(() => { ExecuteUICommand("Move CAD", new List<object>() { false, true }.ToArray()); });
                _MoveCADToggleCommand = new DelegateCommand(() => { ExecuteUICommand("Move CAD", new List<object>() { false, false }.ToArray()); });

                // These two commands pass null explicitly as the argument array instead of leaving
                // the argument out as most commands in this file do.
                _EditAnnotationTemplatesCommand = new DelegateCommand(() => { ExecuteUICommand("Edit Annotation Templates", null); });
                _ShowHideGeometryControlsCommand = new DelegateCommand(() => { ExecuteUICommand("Show Hide Geometry Controls", null); });           
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the Scripting tab's commands. Each one forwards a command name, and only Load
        /// Script adds an argument, a single empty string.
        /// </summary>
        private void InitializeBindingScripting()
        {
            try
            {
                _OfflineScriptCommand = new DelegateCommand(() => { ExecuteUICommand("Script Menu"); });
                _LoadScriptCommand = new DelegateCommand(() => { ExecuteUICommand("Load Script", new List<object>() { "" }.ToArray()); });
                _SaveScriptCommand = new DelegateCommand(() => { ExecuteUICommand("Save Script"); });
                _RunScriptCommand = new DelegateCommand(() => { ExecuteUICommand("Run Script"); });
                _RunOneLineScriptCommand = new DelegateCommand(() => { ExecuteUICommand("Run One Line"); });
                _StopScriptCommand = new DelegateCommand(() => { ExecuteUICommand("Stop Script"); });
                _ScriptSettingsCommand = new DelegateCommand(() => { ExecuteUICommand("Script Settings Menu"); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the Inspection tab's commands: feature construction, picking, extraction and
        /// probing, CAD inspection, measuring tools and the tolerance calculation menus.
        /// </summary>
        private void InitializeBindingInspection()
        {
            try
            {
                _ConstructFeatureWindowOpen = new DelegateCommand(() => { ExecuteUICommand("Construct Features Menu"); });
                _PickFeaturesFromCADCommand = new DelegateCommand(() => { ExecuteUICommand("Pick Features Menu"); });
                // Extract Features is the only feature menu here that passes an argument, a single
                // true flag.
                _ExtractFeaturesFromPointcloudsCommand = new DelegateCommand(() => { ExecuteUICommand("Extract Features Menu", new List<object>() { true }.ToArray()); });
                _ProbeFeatureWindowOpen = new DelegateCommand(() => { ExecuteUICommand("Probe Features Menu"); });
                _CADInspectionCommand = new DelegateCommand(() => { ExecuteUICommand("Start CAD Inspection", new List<object>() { "" }.ToArray()); });

                // Each measurement and tolerance button opens its own named menu with no
                // arguments, so adding a new check only needs a new name that the dispatcher
                // recognizes.
                _MeaDisCommand = new DelegateCommand(() => { ExecuteUICommand("Measure Distance Menu"); });
                _MeaAngCommand = new DelegateCommand(() => { ExecuteUICommand("Measure Angle Menu"); });
                _CalcCircCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Circularity Menu"); });
                _CalcCylCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Cylindricity Menu"); });
                _CalcFlatCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Flatness Menu"); });
                _CalcStraCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Straightness Menu"); });
                _CalcParaCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Parallelism Menu"); });
                _CalcPerpCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Perpendicularity Menu"); });
                _CalcAngCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate Angularity Menu"); });
                _CalcPosCommand = new DelegateCommand(() => { ExecuteUICommand("Calculate True Position Menu"); });
                // The scale bar check menu receives two boxed int zeros as arguments.
                _ScaleBarCheckCommand = new DelegateCommand(() => { ExecuteUICommand("Open ScaleBar Check Menu", new List<object>() { 0, 0 }.ToArray()); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the Data Alignment tab's commands. All but one go through ExecuteUICommand; the
        /// CAD group 3-2-1 command calls Alignment321CADGroupFunc directly, so it skips whatever
        /// the dispatcher does around named commands.
        /// </summary>
        private void InitializeBindingDataAlignment()
        {
            try
            {
                _AlignMatrixCommand = new DelegateCommand(() => { ExecuteUICommand("Matrix Alignment Menu"); });
                _AlignFeatureCommand = new DelegateCommand(() => { ExecuteUICommand("Align Features Menu"); });
                _AlignPCCADNewCommand = new DelegateCommand(() => { ExecuteUICommand("Best Fit Alignment Menu"); });
                _FitPointCloudsCommand = new DelegateCommand(() => { ExecuteUICommand("Best Fit Points Menu"); });
                // The 3-2-1 and plane-line-point alignment menus each receive a single true flag.
                _Align321Command = new DelegateCommand(() => { ExecuteUICommand("Align 321 Menu", new List<object>() { true }.ToArray()); });
                _AlignPlaneLinePointCommand = new DelegateCommand(() => { ExecuteUICommand("Align PLP Menu", new List<object>() { true }.ToArray()); });
                _ConstructFrameCommand = new DelegateCommand(() => { ExecuteUICommand("Construct Frame Mode"); });
                _ConstructFrameWithMatrixCommand = new DelegateCommand(() => { ExecuteUICommand("Construct Frame With Matrix"); });
                _AlignDevicePostionUsingFeatureCommand = new DelegateCommand(() => { ExecuteUICommand("Align Device Position Using Features"); });
                // No named command runs the CAD group's 3-2-1 alignment; the ribbon's Align CAD Group calls it.
                _Align321CADGroupCommand = new DelegateCommand(() => { Alignment321CADGroupFunc(); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the Report tab's commands. All three forward a menu name with no arguments.
        /// </summary>
        private void InitializeBindingReport()
        {
            try
            {
                _EditReportControlTemplatesCommand = new DelegateCommand(() => { ExecuteUICommand("Edit Report Controls"); });
                _EditDefaultReportDetailsCommand = new DelegateCommand(() => { ExecuteUICommand("Edit Default Report Details"); });
                _ReportStatAnalysisCommand = new DelegateCommand(() => { ExecuteUICommand("Report Stat Analysis Menu"); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the PolyWorks commands in the miscellaneous group.
        /// </summary>
        private void InitializeBindingMiscellaneous()
        {
            try
            {
                // Each click builds a new empty List<string> plus a true flag, so one execution's
                // list is never shared with the next.
                _PolyWorksSendPointsCommand = new DelegateCommand(() => { ExecuteUICommand("Send PointClouds To PolyWorks", new List<object>() { new List<string>(), true }.ToArray()); });
                // The run-script command passes a single empty string as its only argument.
                _PolyWorksRunScriptsCommand = new DelegateCommand(() => { ExecuteUICommand("PolyWorks Run Script", new List<object>() { "" }.ToArray()); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Fills the Help tab's commands: about page, license, shortcuts, release notes, user
        /// manual, support file generation and project recovery.
        /// </summary>
        private void InitializeBindingHelp()
        {
            try
            {
                _AboutPageCommand = new DelegateCommand(() => { ExecuteUICommand("Open About Page"); });
                _OpenLicenseInfoCommand = new DelegateCommand(() => { ExecuteUICommand("Open License Menu"); });
                _OpenShotcutsWindowCommand = new DelegateCommand(() => { ExecuteUICommand("Shortcuts Menu"); });
                _OpenReleaseNotesCommand = new DelegateCommand(() => { ExecuteUICommand("Display Release Notes"); });
                _OpenUserManualCommand = new DelegateCommand(() => { ExecuteUICommand("Open User Manual"); });
                // Both support-file buttons use "Generate Support File" with two booleans. The
                // zipped-log button sends (true, true) and the support-file button sends (false,
                // true), so only the first flag tells them apart.
                _OpenZippedLogFileCommand = new DelegateCommand(() => { ExecuteUICommand("Generate Support File", new List<object>() { true, true }.ToArray()); });
                _GenerateMPSupportFileCommand = new DelegateCommand(() => { ExecuteUICommand("Generate Support File", new List<object>() { false, true }.ToArray()); });
                _RecoverCorruptedProjectCommand = new DelegateCommand(() => { ExecuteUICommand("Recover Corruped File"); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void InitializeBindingDevelopment()
        {
            try
            {
                // The development group has one command, which opens the log through the named
                // dispatcher.
                _ShowLogCommandShortcut = new DelegateCommand(() => { ExecuteUICommand("Show Log"); });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        private void InitializeInstConnectionStatuses()
        {
            try
            {
                // Creates new, empty dictionaries keyed by string, replacing any earlier ones, so
                // calling this method again drops every connection status recorded before.
                LADARConnectionStatus = new Dictionary<string, InstrumentConnectionStatus>();
                LaserTrackerConnectionStatus = new Dictionary<string, InstrumentConnectionStatus>();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        // Setup tool grid and methods to control mouse
        public void SetToolGrid(Views.ToolGrid toolGrid)
        {
            try
            {
                // Stores the grid that SetCursorShape and CreateCursonIfSelectionModeIsOn use.
                // Until this runs, SetCursorShape does nothing because of its null check.
                ToolGrid = toolGrid;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void CreateCursonIfSelectionModeIsOn()
        {
            try
            {
                // Nothing changes while point cloud selection mode is off. When it is on, the
                // Inner mode check comes first, so Inner gets the default cursor whatever the
                // selection type; otherwise CircularBrush gets an ellipse cursor and every other
                // type gets a cross.
                if (PointCloudSelectionModeOn)
                {
                    // if it is just reset to the "inner" mode
                    if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionMode == PointCloudSelectionMode.Inner)
                    {
                        SetCursorShape(WindowCursors.Default);
                    }
                    else if (MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.PointCloudSelectionModeSettings.PointCloudSelectionType == PointCloudSelectionType.CircularBrush)
                    {
                        // Calls ToolGrid directly without the null check that SetCursorShape
                        // makes, so SetToolGrid must run before this method; if it has not, the
                        // exception that follows is logged by the catch below.
                        ToolGrid.CreateCursorForEllipse(120);
                    }
                    else
                    {
                        // Any selection type other than CircularBrush, outside Inner mode, gets
                        // the cross cursor through SetCursorShape, which checks for a null grid.
                        SetCursorShape(WindowCursors.Cross);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Called with no argument, the cursor goes back to WindowCursors.Default.
        /// </summary>
        public void SetCursorShape(WindowCursors windowCursors = WindowCursors.Default)
        {
            try
            {
                // Without a tool grid the request is silently ignored, which lets cursor changes
                // run safely before SetToolGrid has been called.
                if (ToolGrid != null)
                {
                    ToolGrid.SetCursorShape(windowCursors);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
