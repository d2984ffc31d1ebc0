/*
 * Builds the table of named script commands. It first finds ScriptCommands.json, preferring the
 * copy in the Markdowns subfolder over the one in the working directory, and has ScriptHandle read
 * it. It then calls MethodDictionary.Initialize and binds a long list of fixed command names to
 * handlers on this window model, on TreeModel, on ScriptHandle and on VisualizeUtilities. Each
 * handler is first assigned to a local of a MethodDictionary delegate type, which fixes its
 * signature and, for an overloaded method, picks the overload. An exception stops registration at
 * the failing line and is only logged. The three methods after it give a tracker teach reset, a
 * tracker part ID change and a RapidScan camera exposure the MPError.ErrorCode return the registry
 * needs.
 */
using MeasurePro.Wrappers;
using System;
using System.IO;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Hoops;
using MeasurePro.Utilities;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Runs three steps inside one try block, in this order: read the command JSON, initialize
        /// MethodDictionary, then register handlers. It returns nothing and throws nothing. A
        /// missing command file and any exception are only written to LogError.logger, so a caller
        /// cannot tell a full registration from a partial or empty one except by reading the log.
        /// </summary>
        private void InitializeScriptFunctionsList()
        {
            // The try covers the file read as well as every Register call. An exception from any
            // of them skips every registration below the throwing line, across all the sections
            // that follow.
            try {
                // Relative paths resolve against the process's current directory, which is not
                // necessarily the folder of the executable. The subfolder copy wins when both
                // exist: if Markdowns\ScriptCommands.json and ScriptCommands.json are both
                // present, only the first is read and the second is ignored.
                if (File.Exists(@"Markdowns\ScriptCommands.json")) {
                    // The JSON is read before MethodDictionary.Initialize on both branches. This
                    // method never reaches Initialize without first calling ReadFromScriptJSON, so
                    // keep that order if the lookup is changed.
                    ScriptHandle.ReadFromScriptJSON(@"Markdowns\ScriptCommands.json");
                } else if (File.Exists("ScriptCommands.json")) {
                    // Fallback used only when the Markdowns copy is absent. It names a file in the
                    // current directory itself.
                    ScriptHandle.ReadFromScriptJSON("ScriptCommands.json");
                } else {
                    // Reached when neither path exists. File.Exists also returns false for a path
                    // it cannot check, for example one it has no permission to read, so that case
                    // ends up here as well.
                    LogError.logger.Error("ScriptCommands.json not found.");
                    // Returning here skips MethodDictionary.Initialize and every Register call, so
                    // no command name at all is bound when the JSON is missing.
                    return;
                }

                // Runs after the JSON read and before the first Register call, which is the only
                // order this method uses. Registrations moved above this line would run before
                // Initialize.
                MethodDictionary.Initialize();

                //Connect Categroy
                MethodDictionary.ErrorLstStrDel connectAllInstrumentsDelegate = ConnectAllInstruments;
                // The pattern for the whole method is to assign a method group to a local typed as
                // a MethodDictionary delegate and then pass that local to Register. A C# method
                // group has no type of its own, so the declared type of the local selects the
                // signature. Where a method has overloads, changing the local's type rebinds the
                // command to a different overload, or stops the line compiling if none fits.
                MethodDictionary.ErrorLstStrDel connectAllSupportingInstrumentsDelegate = ConnectAllSupportingInstruments;
                // The plain connect and disconnect handlers share ErrorStrDel. The toggle on the
                // next line has its own type.
                MethodDictionary.ErrorStrDel lrConnectDelegate = LRConnect;
                MethodDictionary.ErrorStrDel lrDisconnectDelegate = LRDisconnect;
                // The toggle handler is typed TErrorConnectDel and is registered separately from
                // the plain connect and disconnect handlers. "LD Connect", "LD Disconnect" and "LD
                // Connect Toggle" therefore reach three different methods.
                MethodDictionary.TErrorConnectDel lrConnectCommandFuncDelegte = LRConnectCommandFunc;

                // The first argument is the name the handler is registered under. The comments at
                // the LT Reset Teach and LT Change PartID entries show outside senders using these
                // exact strings, so a key edited here has to change with every sender.
                MethodDictionary.Register("Connect All Instruments", connectAllInstrumentsDelegate);
                MethodDictionary.Register("Connect All Supporting Instruments", connectAllSupportingInstrumentsDelegate);
                MethodDictionary.Register("LD Connect", lrConnectDelegate);
                MethodDictionary.Register("LD Disconnect", lrDisconnectDelegate);
                // Handlers whose names carry an LR prefix (LRConnect, LRDisconnect,
                // LRConnectCommandFunc) are registered under "LD" command names. The "LR Connect"
                // and "LR Disconnect" names further down go to the linear rail handlers instead.
                MethodDictionary.Register("LD Connect Toggle", lrConnectCommandFuncDelegte);

                //Home Area
                MethodDictionary.ErrorStrDel LaserRadarDiagnosticDelegate = LaserRadarDiagnostic;
                // LDOpenixteVioWindow becomes "LD Open ixteVio". The tracker counterpart,
                // LaserTrackerStartIxteVio, is "LT Start ixteVio".
                MethodDictionary.ErrorStrDel LDOpenixteVioWindowDelegate = LDOpenixteVioWindow;
                MethodDictionary.ErrorStrDel LRAutoFocusDelegate = LRAutoFocus;
                // LRSettingsCommandFunc is bound twice: through ErrorStrDel here and through
                // ErrorLDSettingsDel on the next line. The two delegate types pick two overloads
                // of one method name, registered as "LD Settings Menu" and "LD Settings".
                MethodDictionary.ErrorStrDel LRSettingsCommandFuncDelegate = LRSettingsCommandFunc;
                MethodDictionary.ErrorLDSettingsDel LRSettingsCommandFunc2Delegate = LRSettingsCommandFunc;
                MethodDictionary.ErrorStrDel LRHomeCommandFuncDelegate = LRHomeCommandFunc;
                // The same two-overload pattern applies to LRVirtualLevelCommandFunc. The
                // ErrorBlDel overload becomes "LD Virtual Level" and the ErrorStrDel overload, on
                // the next line, becomes "LD Virtual Level UI".
                MethodDictionary.ErrorBlDel LaserRadarVirtualLevelDelegate = LRVirtualLevelCommandFunc;
                MethodDictionary.ErrorStrDel LaserRadarVirtualLevelDelegate2 = LRVirtualLevelCommandFunc;
                // Bound through ErrorStrIntDel and registered as "LD Get Point". It is the only LD
                // handler here with that delegate type.
                MethodDictionary.ErrorStrIntDel LRGetPointDelegate = LRGetPoint;

                // LDFrontBackCheck is registered as "LD Frontsight Backsight". The separate
                // FlipFSBS handler declared below is "LD Flip Frontsight Backsight".
                MethodDictionary.ErrorStrDblBlDel LDFrontBackCheckDelegate = LDFrontBackCheck;
                // ScanParameterSet has its own delegate type and is registered under the generic
                // name "Scan Parameters", which carries no LD prefix.
                MethodDictionary.ErrorDblDblBlDblDblDel ScanParameterSetDelegate = ScanParameterSet;

                // A handler written as TreeModel.X is built from TreeModel at the moment this line
                // runs. This one is typed TErrorLstStrDblDblBlBlDel and becomes "LD Tool Ball Scan
                // All".
                MethodDictionary.TErrorLstStrDblDblBlBlDel LRAllToolBallScanCommandFuncDelegate = TreeModel.StartAllLaserRadarToolBallScan;
                // StartScaleBarTest is registered as "LD Scale Bar Test". The separate
                // ScaleBarTest handler in the Utility Tab section is "Scale Bar Test Menu".
                MethodDictionary.ErrorLstStrDel StartScanbarTestDelegate = StartScaleBarTest;

                //Single Point
                MethodDictionary.ErrorLstStrDel TreeModelBatchSinglePointMeasureMentLRDelegate = TreeModel.StartBatchSinglePointMeasureMent;
                // The three batch single point delegates are declared here but registered only
                // near the end of the method, in the Batch section. The first becomes "Batch
                // Single Point Measurement"; the other two take LD and LT prefixes. An exception
                // anywhere in between leaves all three unregistered.
                MethodDictionary.ErrorLstStrDel TreeModelBatchSinglePointMeasureMentLDDelegate = TreeModel.StartLDBatchSinglePointMeasureMent;
                MethodDictionary.ErrorLstStrDel TreeModelBatchSinglePointMeasureMentLTDelegate = TreeModel.StartLTBatchSinglePointMeasureMent;

                //Scan
                MethodDictionary.ErrorLstStrDel TreeModelScanAllDelegate = TreeModel.StartAllScan;
                // TreeModel.StartScan is "LD Start Scan" and TreeModel.StartAllScan, declared on
                // the line above, is "LD Start All Scan". The two use different delegate types.
                MethodDictionary.ErrorStrStrDel StartScanLRDelegate = TreeModel.StartScan;
                // PointToDelegate is registered twice, as "LD Point to" here and later as "LT
                // Point to" in the Pointcloud Data section. Both names call TreeModel.PointTo.
                MethodDictionary.ErrorStrDel PointToDelegate = TreeModel.PointTo;
                // LDPointTo and LTPointTo share the ErrorPointToDel type. "LD Point to Set XYZ"
                // and "LT Point to Set XYZ" therefore take the same argument shape while calling
                // different methods; the LT one is registered in the Pointcloud Data section.
                MethodDictionary.ErrorPointToDel LRPointDelegate = LDPointTo;
                MethodDictionary.ErrorPointToDel LTPointDelegate = LTPointTo;

                // GeneratePathAndScan and GeneratePath are each registered under two names. "LD
                // Generate Path and Scan" and "LD Generate Planar Contour Path and Scan" both call
                // GeneratePathAndScan, and "LD Generate Path" and "LD Generate Planar Contour
                // Path" both call GeneratePath.
                MethodDictionary.ErrorGenPathAndScanDel LRScanParameterSetPathGenDelegate = GeneratePathAndScan;
                // The "Menu" variants of path generation go to TreeModel instead.
                // GenerateScanPathFromFeature is "LD Generate Path Menu", and
                // GenerateScanPathFromFeatureAndScan, declared a few lines below, is "LD Generate
                // Path and Scan Menu".
                MethodDictionary.ErrorStrStrBlDel GenerateScanPathDelegate = TreeModel.GenerateScanPathFromFeature;
                MethodDictionary.ErrorGenPathDel LRScanParameterSetPathGenDelegate2 = GeneratePath;

                MethodDictionary.ErrorLstStrPathStrBlDel GenerateScanPathForAllFeatureDelegate = TreeModel.GenerateScanPathFromFeatureAndScan;

                // FlipFSBS is typed ErrorStrDel, unlike LDFrontBackCheck above.
                MethodDictionary.ErrorStrDel FlipFSBSDelegate = FlipFSBS;

                // LRModeChangeFunc is "LD Toggle Mode", LRShowVirtualLevelCommandFunc is "LD Show
                // Virtual Level", LRVirtualLevelPlaneCommandFunc is "LD Level Plane" and
                // LDRestoreParkFunc is "LD Restore Parking". All four are typed ErrorStrDel.
                MethodDictionary.ErrorStrDel LRModeChangeFuncDelegate = LRModeChangeFunc;
                MethodDictionary.ErrorStrDel LRShowVirtualLevelPlaneDelegate = LRShowVirtualLevelCommandFunc;
                MethodDictionary.ErrorStrDel LRVirtualLevelPlaneCommandFuncDelegate = LRVirtualLevelPlaneCommandFunc;
                MethodDictionary.ErrorStrDel LRRestoreParkFuncDelegate = LDRestoreParkFunc;

                //Verification

                MethodDictionary.ErrorLstStrDblBlDel LDCaliTestDelegate = TreeModel.LDScalebarCalibrationTest;
                // TreeModel.GenerateOfflinePathForFeatures becomes "LD Generate Offline Path". It
                // shares ErrorLstStrDel with several list-taking handlers of this class.
                MethodDictionary.ErrorLstStrDel GenerateOfflinePathForFeaturesDelegate = TreeModel.GenerateOfflinePathForFeatures;

                // Both CAD contour handlers come from TreeModel.
                // GenerateContourPathForLADARFromCAD (ErrorStrDel) is "LD Generate Path from CAD"
                // and GenerateContourPathForLADARFromCADSurface (ErrorStrStrDel) is "LD Generate
                // CAD Contour Path". The Utility Tab's "LD Contour Path from CAD Menu" uses a
                // third handler on this class.
                MethodDictionary.ErrorStrDel LDIvisonWindowDelegate = TreeModel.GenerateContourPathForLADARFromCAD;
                MethodDictionary.ErrorStrStrDel LDIvisonWindow2Delegate = TreeModel.GenerateContourPathForLADARFromCADSurface;

                // Starting and stopping the hardware data dump are separate commands, "LD Start HW
                // Data Dump" and "LD Stop HW Data Dump". Nothing here pairs them, so a script has
                // to issue both.
                MethodDictionary.ErrorStrDel StartLDDebugDataDumpCommandFuncDelegate = StartLDDebugDataDumpCommandFunc;
                MethodDictionary.ErrorStrDel StopLDDebugDataDumpCommandFuncDelegate = StopLDDebugDataDumpCommandFunc;
                // TreeModel.LDScalebarVerificationTest belongs to the same scale bar family as the
                // calibration test declared above, but the two use different delegate types, so
                // "LD Scalebar Verification" and "LD Scalebar Calibration" do not take the same
                // arguments.
                MethodDictionary.ErrorLstStrDblDel LDCaliTest2Delegate = TreeModel.LDScalebarVerificationTest;
                // DumpRejectionAnalysis becomes "LD Dump Rejection Analysis", the last name in
                // this LD registration run.
                MethodDictionary.ErrorStrDel DumpRejectionAnalysisDelegate = DumpRejectionAnalysis;

                // Registers the LD home area, scan and verification delegates declared above. The
                // group mixes this class's handlers with TreeModel's, so check a delegate's
                // declaration to see which object a command reaches.
                MethodDictionary.Register("LD Get Point", LRGetPointDelegate);
                MethodDictionary.Register("LD Frontsight Backsight", LDFrontBackCheckDelegate);
                MethodDictionary.Register("LD Flip Frontsight Backsight", FlipFSBSDelegate);
                MethodDictionary.Register("LD Diagnostic", LaserRadarDiagnosticDelegate);
                MethodDictionary.Register("LD Open ixteVio", LDOpenixteVioWindowDelegate);
                // LRAutoFocus is registered as "LD AutoFocus".
                MethodDictionary.Register("LD AutoFocus", LRAutoFocusDelegate);
                MethodDictionary.Register("LD Settings Menu", LRSettingsCommandFuncDelegate);
                // Uses LRSettingsCommandFunc2Delegate, not the one on the line above. The method
                // name is the same, but this is the other overload.
                MethodDictionary.Register("LD Settings", LRSettingsCommandFunc2Delegate);

                MethodDictionary.Register("LD Home", LRHomeCommandFuncDelegate);
                // The ErrorBlDel and ErrorStrDel overloads of LRVirtualLevelCommandFunc are
                // registered here, the UI name taking the ErrorStrDel one.
                MethodDictionary.Register("LD Virtual Level", LaserRadarVirtualLevelDelegate);
                MethodDictionary.Register("LD Virtual Level UI", LaserRadarVirtualLevelDelegate2);
                MethodDictionary.Register("Scan Parameters", ScanParameterSetDelegate);
                // Scan commands registered here all bind TreeModel methods or this class's path
                // generators, as traced at their declarations.
                MethodDictionary.Register("LD Start Scan", StartScanLRDelegate);
                MethodDictionary.Register("LD Start All Scan", TreeModelScanAllDelegate);
                MethodDictionary.Register("LD Generate Path Menu", GenerateScanPathDelegate);
                MethodDictionary.Register("LD Generate Path", LRScanParameterSetPathGenDelegate2);
                MethodDictionary.Register("LD Generate Path and Scan Menu", GenerateScanPathForAllFeatureDelegate);
                MethodDictionary.Register("LD Generate Path and Scan", LRScanParameterSetPathGenDelegate);
                MethodDictionary.Register("LD Generate Planar Contour Path", LRScanParameterSetPathGenDelegate2);
                MethodDictionary.Register("LD Generate Planar Contour Path and Scan", LRScanParameterSetPathGenDelegate);

                MethodDictionary.Register("LD Tool Ball Scan All", LRAllToolBallScanCommandFuncDelegate);
                MethodDictionary.Register("LD Scale Bar Test", StartScanbarTestDelegate);
                // The plain point-to command and the XYZ variant bind different handlers and
                // different delegate types.
                MethodDictionary.Register("LD Point to", PointToDelegate);
                MethodDictionary.Register("LD Point to Set XYZ", LRPointDelegate);
                MethodDictionary.Register("LD Toggle Mode", LRModeChangeFuncDelegate);
                MethodDictionary.Register("LD Show Virtual Level", LRShowVirtualLevelPlaneDelegate);
                MethodDictionary.Register("LD Level Plane", LRVirtualLevelPlaneCommandFuncDelegate);
                MethodDictionary.Register("LD Restore Parking", LRRestoreParkFuncDelegate);
                MethodDictionary.Register("LD Scalebar Calibration", LDCaliTestDelegate);
                MethodDictionary.Register("LD Scalebar Verification", LDCaliTest2Delegate);
                // Offline path generation and the CAD path commands below all bind TreeModel
                // methods.
                MethodDictionary.Register("LD Generate Offline Path", GenerateOfflinePathForFeaturesDelegate);
                MethodDictionary.Register("LD Generate Path from CAD", LDIvisonWindowDelegate);
                MethodDictionary.Register("LD Generate CAD Contour Path", LDIvisonWindow2Delegate);
                MethodDictionary.Register("LD Start HW Data Dump", StartLDDebugDataDumpCommandFuncDelegate);
                MethodDictionary.Register("LD Stop HW Data Dump", StopLDDebugDataDumpCommandFuncDelegate);
                MethodDictionary.Register("LD Dump Rejection Analysis", DumpRejectionAnalysisDelegate);

                // LT
                MethodDictionary.TErrorConnectDel LaserTrackerConnectCommandFuncDelegate = LaserTrackerConnectCommandFunc;
                // LT connection follows the LD pattern. LaserTrackerConnect and
                // LaserTrackerDisconnect are "LT Connect" and "LT Disconnect".
                // LaserTrackerConnectCommandFunc, declared just above and typed TErrorConnectDel
                // like the LD toggle, is "LT Connect Toggle".
                MethodDictionary.ErrorStrDel LaserTrackerConnectDelegate = LaserTrackerConnect;
                MethodDictionary.ErrorStrDel LaserTrackerDisConnectDelegate = LaserTrackerDisconnect;
                MethodDictionary.ErrorStrDel LaserTrackerHomeFuncDelegate = LaserTrackerHomeFunc;
                // LaserTrackerVirtualLevel has two overloads bound here: ErrorStrBlDel for "LT
                // Virtual Level" and ErrorStrDel for "LT Virtual Level UI".
                // LaserTrackerVirtualLevelPlane likewise has two: TErrorStrBlDel for "LT Level
                // Plane" and TErrorStrDel for "LT Level Plane UI".
                MethodDictionary.ErrorStrBlDel LaserTrackerVirtualLevelDelegate = LaserTrackerVirtualLevel;
                MethodDictionary.ErrorStrDel LaserTrackerVirtualLevelDelegate2 = LaserTrackerVirtualLevel;
                MethodDictionary.TErrorStrBlDel LaserTrackerVirtualLevelPlaneDelegate = LaserTrackerVirtualLevelPlane;
                MethodDictionary.TErrorStrDel LaserTrackerVirtualLevelPlaneDelegate2 = LaserTrackerVirtualLevelPlane;
                // LaserTrackerStartIxteVio is "LT Start ixteVio" and LaserTrackerDiagnostic is
                // registered as "LT Realtime Data", not under a diagnostic name.
                MethodDictionary.ErrorStrDel LTStartIxtevioDelegate = LaserTrackerStartIxteVio;
                MethodDictionary.ErrorStrDel LaserTrackerDiagnosticDelegate = LaserTrackerDiagnostic;
                // OpenLaserTrackerSettings is "LT Settings Menu". The settings command without
                // "Menu" binds SetRadianSettings further down.
                MethodDictionary.ErrorStrDel OpenLaserTrackerSettingsDelegate = OpenLaserTrackerSettings;
                // LaserTrackerJog is "LT Jog Menu" and LaserTrackerJogBy is "LT Jog By". They are
                // different methods, not overloads; the locals are named ShortcutFunc but hold
                // ordinary delegates.
                MethodDictionary.ErrorStrDel LaserTrackerJogShortcutFunc = LaserTrackerJog;
                MethodDictionary.ErrorStrDbleDbleDel LaserTrackerJogByShortcutFunc = LaserTrackerJogBy;
                // LaserTrackerSingleSMRCameraSearch (ErrorStrBlDel), LaserTrackerFSBSCheckFunc,
                // LaserTrackerQVCFunc and LaserTrackerWirelessConfigFunc become "LT Single SMR
                // Camera Search", "LT FSBS", "LT QVC" and "LT Wireless Configuration".
                MethodDictionary.ErrorStrBlDel LaserTrackerSingleSMRCameraSearchShortcutFunc = LaserTrackerSingleSMRCameraSearch;
                MethodDictionary.ErrorStrDel LaserTrackerFSBSShortcutFunc = LaserTrackerFSBSCheckFunc;
                MethodDictionary.ErrorStrDel LaserTrackerQVCShortcutFunc = LaserTrackerQVCFunc;
                MethodDictionary.ErrorStrDel LaserTrackerWirelessConfigShortcutFunc = LaserTrackerWirelessConfigFunc;
                // TreeModel.CollectSMRsBatchMeasurementForLDLTCombo is registered as "LT Collect
                // SMR For LD Stitching". It is the only TreeModel handler in the LT block.
                MethodDictionary.ErrorLstStrBlDel LaserTrackerCollectSMRsBatchMeasurementForLDLTComboFunc = TreeModel.CollectSMRsBatchMeasurementForLDLTCombo;

                // SetRadianSettings, typed ErrorLTSettingsDel, is "LT Settings". It is distinct
                // from OpenLaserTrackerSettings, which is "LT Settings Menu".
                MethodDictionary.ErrorLTSettingsDel LTSettingsDelegate = SetRadianSettings;

                // LaserTrackerTTLMeasurementFunc is "LT Start TTL Measurement" and
                // LaserTrackerGetSinglePointMeasurement (ErrorStrStrDel) is "LT Get Single Point
                // Measurement".
                MethodDictionary.ErrorStrDel LaserTrackerTTLMeasurementDelegate = LaserTrackerTTLMeasurementFunc;
                MethodDictionary.ErrorStrStrDel LaserTrackerGetSinglePointMeasurementDelegate = LaserTrackerGetSinglePointMeasurement;
                // Stable, temporal and spatial probing each start through their own handler. "LT
                // Stop Probing" binds LaserTrackerStopProbingFunc for stopping.
                MethodDictionary.ErrorStrDel LaserTrackerStableProbingDelegate = LaserTrackerStableProbingFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStopProbingDelegate = LaserTrackerStopProbingFunc;
                MethodDictionary.ErrorStrDel LaserTrackerTemporalProbingDelegate = LaserTrackerTemporalProbingFunc;
                MethodDictionary.ErrorStrDel LaserTrackerSpatialProbingDelegate = LaserTrackerSpatialProbingFunc;
                // LaserTrackerixteVioMultiSMRMeasurement is registered as "LT Trigger ixteVio
                // Multi SMR".
                MethodDictionary.ErrorStrDel LaserTrackerVerityMultiSMRMeasurementDelegate = LaserTrackerixteVioMultiSMRMeasurement;
                MethodDictionary.ErrorStrDel LaserTrackerStopCommandFunc = LaserTrackerSinglePointSTSFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStartSTSDynamicDataDelegate = LaserTrackerStartSTSDynamicDataFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStartStopSTSDynamicDataDelegate = LaserTrackerStartStopSTSDynamicDataFunc;
                // Single point trigger, start-stop continuous probing, start-stop scanning, start
                // continuous, start scanning and stop all each have their own method. "LT Probe
                // Start Stop Scanning", "LT Probe Start Scanning" and "LT Probe Stop All
                // Measurement" therefore call three different functions, and "LT Probe
                // Calibration" goes to LaserTrackerProbeIFCCommandFunc.
                MethodDictionary.ErrorStrDel LaserTrackerTriggerProbeSinglePointCommandFuncDelegate = LaserTrackerTriggerProbeSinglePointCommandFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStartStopSinglePointProbingCommandFuncDelegate = LaserTrackerStartStopSinglePointProbingCommandFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStartStopProbeScanCommandFuncDelegate = LaserTrackerStartStopProbeScanCommandFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStartContiProbingFuncDelegate = LaserTrackerStartContiProbingCommandFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStartProbeScanCommandFuncDelegate = LaserTrackerStartProbeScanCommandFunc;
                MethodDictionary.ErrorStrDel LaserTrackerStopAllProbingCommandFuncDelegate = LaserTrackerStopAllProbingCommandFunc;
                MethodDictionary.ErrorStrDel LaserTrackerProbeIFCCommandFuncDelegate = LaserTrackerProbeIFCCommandFunc;

                // There are three iScan3D scanning handlers (start-stop, start and stop) plus the
                // exposure setter, which is typed ErrorStrBlDblDel and registered as "LT Set iScan
                // Exposure".
                MethodDictionary.ErrorStrDel LaserTrackeriScan3DStartStopScanningFuncDelegate = LaserTrackeriScan3DStartStopScanning;
                MethodDictionary.ErrorStrDel LaserTrackeriScan3DStartScanningFuncDelegate = LaserTrackeriScan3DStartScanning;
                MethodDictionary.ErrorStrDel LaserTrackeriScan3DStopScanningFuncDelegate = LaserTrackeriScan3DStopScanning;
                MethodDictionary.ErrorStrBlDblDel LaserTrackerSetiScan3DExposureDelegate = LaserTrackerSetiScan3DExposure;

                // LT registrations. Connect, disconnect and toggle come first, then the virtual
                // level pairs split by overload as traced at their declarations.
                MethodDictionary.Register("LT Connect", LaserTrackerConnectDelegate);
                MethodDictionary.Register("LT Disconnect", LaserTrackerDisConnectDelegate);
                MethodDictionary.Register("LT Connect Toggle", LaserTrackerConnectCommandFuncDelegate);
                MethodDictionary.Register("LT Home", LaserTrackerHomeFuncDelegate);
                MethodDictionary.Register("LT Virtual Level", LaserTrackerVirtualLevelDelegate);
                MethodDictionary.Register("LT Virtual Level UI", LaserTrackerVirtualLevelDelegate2);
                MethodDictionary.Register("LT Level Plane", LaserTrackerVirtualLevelPlaneDelegate);
                MethodDictionary.Register("LT Level Plane UI", LaserTrackerVirtualLevelPlaneDelegate2);
                MethodDictionary.Register("LT Start ixteVio", LTStartIxtevioDelegate);
                MethodDictionary.Register("LT Realtime Data", LaserTrackerDiagnosticDelegate);
                MethodDictionary.Register("LT Settings Menu", OpenLaserTrackerSettingsDelegate);
                MethodDictionary.Register("LT Jog Menu", LaserTrackerJogShortcutFunc);
                MethodDictionary.Register("LT Jog By", LaserTrackerJogByShortcutFunc);
                MethodDictionary.Register("LT Single SMR Camera Search", LaserTrackerSingleSMRCameraSearchShortcutFunc);
                MethodDictionary.Register("LT FSBS", LaserTrackerFSBSShortcutFunc);
                MethodDictionary.Register("LT QVC", LaserTrackerQVCShortcutFunc);
                MethodDictionary.Register("LT Wireless Configuration", LaserTrackerWirelessConfigShortcutFunc);
                // Registers SetRadianSettings, the ErrorLTSettingsDel handler, not
                // OpenLaserTrackerSettings.
                MethodDictionary.Register("LT Settings", LTSettingsDelegate);
                MethodDictionary.Register("LT Collect SMR For LD Stitching", LaserTrackerCollectSMRsBatchMeasurementForLDLTComboFunc);
                MethodDictionary.Register("LT Start TTL Measurement", LaserTrackerTTLMeasurementDelegate);
                // The SMR probing start names and "LT Stop Probing" are separate entries, so a
                // script has to send the stop itself.
                MethodDictionary.Register("LT Trigger ixteVio Multi SMR", LaserTrackerVerityMultiSMRMeasurementDelegate);
                MethodDictionary.Register("LT Get Single Point Measurement", LaserTrackerGetSinglePointMeasurementDelegate);
                MethodDictionary.Register("LT Start SMR Stable Points", LaserTrackerStableProbingDelegate);
                MethodDictionary.Register("LT Start SMR Temporal Probing", LaserTrackerTemporalProbingDelegate);
                MethodDictionary.Register("LT Start SMR Spatial Probing", LaserTrackerSpatialProbingDelegate);
                MethodDictionary.Register("LT Stop Probing", LaserTrackerStopProbingDelegate);

                MethodDictionary.Register("LT STS Single Point Measurement", LaserTrackerStopCommandFunc);
                MethodDictionary.Register("LT STS Start Dynamic Measure", LaserTrackerStartSTSDynamicDataDelegate);
                MethodDictionary.Register("LT STS Stop Dynamic Measure", LaserTrackeriScan3DStopScanningFuncDelegate);
                MethodDictionary.Register("LT STS Start Stop Dynamic Measure", LaserTrackerStartStopSTSDynamicDataDelegate);
                MethodDictionary.Register("LT Probe Single Point Trigger", LaserTrackerTriggerProbeSinglePointCommandFuncDelegate);
                MethodDictionary.Register("LT Probe Start Stop Continuous Probing", LaserTrackerStartStopSinglePointProbingCommandFuncDelegate);
                MethodDictionary.Register("LT Probe Start Stop Scanning", LaserTrackerStartStopProbeScanCommandFuncDelegate);
                MethodDictionary.Register("LT Probe Start Continuous Probing", LaserTrackerStartContiProbingFuncDelegate);
                MethodDictionary.Register("LT Probe Start Scanning", LaserTrackerStartProbeScanCommandFuncDelegate);
                MethodDictionary.Register("LT Probe Stop All Measurement", LaserTrackerStopAllProbingCommandFuncDelegate);
                // Last of the probe commands.
                MethodDictionary.Register("LT Probe Calibration", LaserTrackerProbeIFCCommandFuncDelegate);

                MethodDictionary.Register("LT iScan3D Start Stop Scanning", LaserTrackeriScan3DStartStopScanningFuncDelegate);
                MethodDictionary.Register("LT iScan3D Start Scanning", LaserTrackeriScan3DStartScanningFuncDelegate);
                // "LT iScan3D Stop Scanning" is bound to the dedicated iScan3D stop delegate.
                MethodDictionary.Register("LT iScan3D Stop Scanning", LaserTrackeriScan3DStopScanningFuncDelegate);
                MethodDictionary.Register("LT Set iScan Exposure", LaserTrackerSetiScan3DExposureDelegate);
                // The ribbon's Reset Teach button sends this name with false.
                MethodDictionary.ErrorBlDel LaserTrackerResetTeachDelegate = LaserTrackerResetTeach;
                MethodDictionary.Register("LT Reset Teach", LaserTrackerResetTeachDelegate);
                // The SDK's SetPartID sends this name with the part ID as given.
                MethodDictionary.ErrorStrDel LaserTrackerChangePartIDDelegate = LaserTrackerChangePartID;
                MethodDictionary.Register("LT Change PartID", LaserTrackerChangePartIDDelegate);

                //RS
                MethodDictionary.ErrorDel RSConnectDelegate = RSConnect;
                // RS handlers are all on this class, and most are typed ErrorDel. "RS Connect" and
                // "RS Disconnect" have no toggle command in this method, unlike LD, LT and RB.
                MethodDictionary.ErrorDel RSDisConnectDelegate = RSDisconnect;
                MethodDictionary.ErrorDel RSCaptureFuncDelegate = RSCapture;
                MethodDictionary.ErrorDel RSReconstructAloneFuncDelegate = RSReconstructAlone;
                // RSReconstructIxtevio is typed ErrorBlDel while RSReconstructAlone is ErrorDel,
                // so the two reconstruction commands take different arguments.
                MethodDictionary.ErrorBlDel RSReconstructIxtevioFuncDelegate = RSReconstructIxtevio;
                // There are three exposure entry points: SetRSExposure (ErrorLstStrDel) as "Set
                // Exposure", SetRSCameraExposureCommandFunc (ErrorFltDel) as
                // "SetRSCameraExposure", and SetRSExposureItem (ErrorExposureDel) as "Set Exposure
                // Item".
                MethodDictionary.ErrorLstStrDel SetRSExposureDelegate = SetRSExposure;
                MethodDictionary.ErrorDel RSCalibrationImageCaptureFuncDelegate = RSCalibrationImageCapture;
                MethodDictionary.ErrorDel RSCalibrationReconstructFuncDelegate = RSCalibrationReconstruct;
                MethodDictionary.ErrorDel RSCalibrationMeasureSinglePointFuncDelegate = RSCalibrationMeasureSinglePoint;
                // RSCalibrationResetIndexAndDirectory is registered as "Reset Calibration Index".
                MethodDictionary.ErrorDel RSCalibrationResetIndexAndDirectoryFuncDelegate = RSCalibrationResetIndexAndDirectory;
                MethodDictionary.ErrorDel RSCalibrationTubeMeasureFuncDelegate = RSCalibrationTubeMeasure;
                // The three calibration calculations, for scanner, SMR and extension tube, become
                // "Scanner Calibration", "SMR Calibration" and "Tube Calibration".
                MethodDictionary.ErrorDel RSScannerCaliCalculationCommandFuncDelegate = RSScannerCaliCalculationCommandFunc;
                MethodDictionary.ErrorDel RSScannerSMRCaliCalculationCommandFuncDelegate = RSScannerSMRCaliCalculationCommandFunc;
                MethodDictionary.ErrorDel RSExtenTubeCaliCalculationCommandFuncDelegate = RSExtenTubeCaliCalculationCommandFunc;
                // GetRapidScanSettingsParametersSDK is typed ErrorDel.
                // SetRapidScanSettingsParametersSDK is bound twice: through ErrorRSParamDel as
                // "Set RapidScan Settings Parameters" and through ErrorSDKParamsDel as
                // "SetRapidScanSettingsParametersSDK", which selects two overloads.
                MethodDictionary.ErrorDel GetRapidScanSettingsParametersSDKDelegate = GetRapidScanSettingsParametersSDK;
                MethodDictionary.ErrorRSParamDel SetRapidScanSettingsParametersSDKDelegate = SetRapidScanSettingsParametersSDK;
                // The SDK's object form, so fractional values (resolution, intensity, exposure) arrive whole.
                MethodDictionary.ErrorSDKParamsDel SetRapidScanSettingsObjectDelegate = SetRapidScanSettingsParametersSDK;
                // The command name registered for this wrapper is "SetRSCameraExposure", the same
                // as the method it wraps. See SetRSCameraExposureCommandFunc at the end of the
                // file.
                MethodDictionary.ErrorFltDel SetRSCameraExposureDelegate = SetRSCameraExposureCommandFunc;
                MethodDictionary.ErrorExposureDel SetRSExposureItemDelegate = SetRSExposureItem;
                // RSSetting is "RS Open Settings Menu".
                MethodDictionary.ErrorDel RSSettingDelegate = RSSetting;
                
                // Most RS command names carry no RS prefix. Only "RS Connect", "RS Disconnect" and
                // "RS Open Settings Menu" have it, so names like "Capture" and "Set Exposure"
                // share one flat name space with every other device.
                MethodDictionary.Register("RS Connect", RSConnectDelegate);
                MethodDictionary.Register("RS Disconnect", RSDisConnectDelegate);
                MethodDictionary.Register("Capture", RSCaptureFuncDelegate);
                MethodDictionary.Register("Reconstruct Alone", RSReconstructAloneFuncDelegate);
                MethodDictionary.Register("Reconstruct Ixtevio", RSReconstructIxtevioFuncDelegate);
                MethodDictionary.Register("Set Exposure", SetRSExposureDelegate);
                MethodDictionary.Register("Calibration Capture", RSCalibrationImageCaptureFuncDelegate);
                MethodDictionary.Register("Calibration Reconstruct", RSCalibrationReconstructFuncDelegate);
                MethodDictionary.Register("Calibration Measure Single Point", RSCalibrationMeasureSinglePointFuncDelegate);
                // The calibration entries map one to one to the RSCalibration... handlers declared
                // above.
                MethodDictionary.Register("Reset Calibration Index", RSCalibrationResetIndexAndDirectoryFuncDelegate);
                MethodDictionary.Register("Calibration Tube Measurement", RSCalibrationTubeMeasureFuncDelegate);
                MethodDictionary.Register("Scanner Calibration", RSScannerCaliCalculationCommandFuncDelegate);
                MethodDictionary.Register("SMR Calibration", RSScannerSMRCaliCalculationCommandFuncDelegate);
                MethodDictionary.Register("Tube Calibration", RSExtenTubeCaliCalculationCommandFuncDelegate);

                MethodDictionary.Register("Get RapidScan Settings Parameters", GetRapidScanSettingsParametersSDKDelegate);
                MethodDictionary.Register("Set RapidScan Settings Parameters", SetRapidScanSettingsParametersSDKDelegate);
                // Registered under the method's own name rather than a spaced label. It sits
                // alongside the ErrorRSParamDel overload registered on the line above.
                MethodDictionary.Register("SetRapidScanSettingsParametersSDK", SetRapidScanSettingsObjectDelegate);
                MethodDictionary.Register("SetRSCameraExposure", SetRSCameraExposureDelegate);
                MethodDictionary.Register("Set Exposure Item", SetRSExposureItemDelegate);
                MethodDictionary.Register("RS Open Settings Menu", RSSettingDelegate);


                //RB
                MethodDictionary.ErrorDel ConnectRobotDelegate = ConnectRobot;
                // ConnectRobot (ErrorDel) is "RB Connect" and RobotConnectCommandFunc
                // (ErrorConnectDel) is "RB Connect Toggle". DisConnectRobot, on the next line, is
                // "RB Disconnect".
                MethodDictionary.ErrorConnectDel RobotConnectCommandFuncDelegate = RobotConnectCommandFunc;
                MethodDictionary.ErrorDel RBControllerDisconnectDelegate = DisConnectRobot;
                // RobotSetting is bound twice: as ErrorRobotSettingsDel for "RB Settings" and as
                // ErrorDel, a few lines down, for "RB Open Settings Menu". The two delegate types
                // select two overloads.
                MethodDictionary.ErrorRobotSettingsDel RBSettingsDelegate = RobotSetting;
                MethodDictionary.ErrorDel RBControllerGoHomeDelegate = RobotGoHome;
                MethodDictionary.ErrorDel RBControllerRunStepDelegate = RobotRunStep;
                // RobotStartProgram and RobotLoadProgramFunc are typed ErrorStrDel. The other
                // robot program handlers take nothing.
                MethodDictionary.ErrorStrDel RBControllerStartProgramDelegate = RobotStartProgram;
                MethodDictionary.ErrorDel RBControllerGetRobotFrameDelegate = GetRobotFrame;
                MethodDictionary.ErrorDel RBControllerGetRobotJointDelegate = GetRobotJoints;
                // GetRobotLocRot is registered as "RB Get Robot Rotation". GetRobotFrame and
                // GetRobotJoints are the frame and joints commands.
                MethodDictionary.ErrorDel RBControllerGetRobotLocRotJointDelegate = GetRobotLocRot;
                MethodDictionary.ErrorDel RBControllerEmergencyStopDelegate = RobotEmergencyStop;
                MethodDictionary.ErrorStrDel RBControllerLoadProgramDelegate = RobotLoadProgramFunc;
                MethodDictionary.ErrorDel RBControllerSettingsMenuDelegate = RobotSetting;
                // RobotRealTimeDataCommandFunc is "RB Realtime Data", RobotStopRunningProgramFunc
                // is "RB Stop Program", and RobotPowerOnOffFunc, typed ErrorBlDel, is "RB On Off
                // Robot Power".
                MethodDictionary.ErrorDel RBControllerGetRealDataFuncDelegate = RobotRealTimeDataCommandFunc;
                MethodDictionary.ErrorDel RBControllerStopProgramDelegate = RobotStopRunningProgramFunc;
                MethodDictionary.ErrorBlDel RBControllerPowerOnOffDelegate = RobotPowerOnOffFunc;

                MethodDictionary.Register("RB Connect", ConnectRobotDelegate);
                MethodDictionary.Register("RB Connect Toggle", RobotConnectCommandFuncDelegate);
                MethodDictionary.Register("RB Disconnect", RBControllerDisconnectDelegate);
                // The ErrorRobotSettingsDel overload. The ErrorDel one is "RB Open Settings Menu".
                MethodDictionary.Register("RB Settings", RBSettingsDelegate);
                MethodDictionary.Register("RB Go Home", RBControllerGoHomeDelegate);
                MethodDictionary.Register("RB Step Run", RBControllerRunStepDelegate);
                MethodDictionary.Register("RB Start Program", RBControllerStartProgramDelegate);
                MethodDictionary.Register("RB Get Robot Frame", RBControllerGetRobotFrameDelegate);
                MethodDictionary.Register("RB Get Robot Joints", RBControllerGetRobotJointDelegate);
                MethodDictionary.Register("RB Get Robot Rotation", RBControllerGetRobotLocRotJointDelegate);
                MethodDictionary.Register("RB Emergency Stop", RBControllerEmergencyStopDelegate);
                MethodDictionary.Register("RB Load Program", RBControllerLoadProgramDelegate);
                MethodDictionary.Register("RB Open Settings Menu", RBControllerSettingsMenuDelegate);
                MethodDictionary.Register("RB Realtime Data", RBControllerGetRealDataFuncDelegate);
                MethodDictionary.Register("RB Stop Program", RBControllerStopProgramDelegate);
                MethodDictionary.Register("RB On Off Robot Power", RBControllerPowerOnOffDelegate);

                //PLC
                MethodDictionary.ErrorDel ConnectPLCDelegate = ConnectPLC;
                // PLC has both plain connect and disconnect (ErrorDel) and a connection command
                // (ErrorConnectDel, "PLC Connection"). SPC has only "SPC Connection" here. The
                // scan-finished and settings-menu commands of both are registered further down.
                MethodDictionary.ErrorDel DisconnectPLCDelegate = DisconnectPLC;
                MethodDictionary.ErrorConnectDel PLCConnectCommandFuncDelegate = PLCConnectCommandFunc;
                MethodDictionary.ErrorConnectDel SPCConnectCommandFuncDelegate = SPCConnectCommandFunc;

                MethodDictionary.Register("PLC Connect", ConnectPLCDelegate);
                MethodDictionary.Register("PLC Disconnect", DisconnectPLCDelegate);
                MethodDictionary.Register("PLC Connection", PLCConnectCommandFuncDelegate);
                MethodDictionary.Register("SPC Connection", SPCConnectCommandFuncDelegate);

                //File Function
                MethodDictionary.ErrorStrDel ImportPointCloudFileFuncDelegate = ImportPointCloudFile;
                // All the file commands use ErrorStrDel. "Load MeasurePro Project", "Save
                // MeasurePro Project", "Save MeasurePro Project As", "Import Pointcloud" and
                // "Import CAD Model" each reach one method of this class.
                MethodDictionary.ErrorStrDel ImportCADFileFuncDelegate = ImportCADFile;
                MethodDictionary.ErrorStrDel MeasureProLoadProjectDelegate = LoadMeasureProProject;
                MethodDictionary.ErrorStrDel SaveMeasureProProjectFuncDelegate = SaveMeasureProProject;
                MethodDictionary.ErrorStrDel SaveMeasureProProjectAsFuncDelegate = SaveMeasureProProjectAs;

                MethodDictionary.Register("Load MeasurePro Project", MeasureProLoadProjectDelegate);
                MethodDictionary.Register("Save MeasurePro Project", SaveMeasureProProjectFuncDelegate);
                MethodDictionary.Register("Save MeasurePro Project As", SaveMeasureProProjectAsFuncDelegate);
                MethodDictionary.Register("Import Pointcloud", ImportPointCloudFileFuncDelegate);
                MethodDictionary.Register("Import CAD Model", ImportCADFileFuncDelegate);

                //PolyWorks Function
                MethodDictionary.ErrorStrDel PolyWorksRunScriptFuncDelegate = RunScriptInPW;
                // RunScriptInPW (ErrorStrDel) is "PolyWorks Run Script". The four selection
                // commands use ErrorDel and carry no PolyWorks prefix in their names.
                MethodDictionary.ErrorDel PolyWorksDelSelectionFuncDelegate = DeleteSelection;
                MethodDictionary.ErrorDel PolyWorksReverseSelectionFuncDelegate = ReverseSelection;
                MethodDictionary.ErrorDel PolyWorksSaveSelectionFuncDelegate = SaveSelection;
                MethodDictionary.ErrorDel PolyWorksCreateNewFromSelectionFuncDelegate = CreateNewFromSelection;

                MethodDictionary.Register("PolyWorks Run Script", PolyWorksRunScriptFuncDelegate);
                MethodDictionary.Register("Delete Selection", PolyWorksDelSelectionFuncDelegate);
                MethodDictionary.Register("Reverse Selection", PolyWorksReverseSelectionFuncDelegate);
                MethodDictionary.Register("Save Selection", PolyWorksSaveSelectionFuncDelegate);
                MethodDictionary.Register("Create New From Selection", PolyWorksCreateNewFromSelectionFuncDelegate);

                //Command General
                MethodDictionary.ErrorWindStateDel MinimizeRestoreWindowDelegate = MinimizeOrRestoreWindow;
                // RestartMeasureProClient is typed ErrorDel and CloseMeasurePro ErrorBlStrDel.
                // ScaleBarCheck (ErrorDblDblDel) and ScaleBarCheckClose (ErrorBlDel) are separate
                // methods, registered as the open and close menu commands.
                MethodDictionary.ErrorDel restartMeasureProClientDelegate = RestartMeasureProClient;
                MethodDictionary.ErrorBlStrDel closeMeasureProClientDelegate = CloseMeasurePro;
                MethodDictionary.ErrorDblDblDel scaleBarCheckOpen = ScaleBarCheck;
                MethodDictionary.ErrorBlDel scaleBarCheckClose = ScaleBarCheckClose;

                MethodDictionary.Register("Minimize Or Restore Window", MinimizeRestoreWindowDelegate);
                MethodDictionary.Register("Restart MeasurePro", restartMeasureProClientDelegate);
                // The close command binds the ErrorBlStrDel handler, so it takes different
                // arguments from restart.
                MethodDictionary.Register("Close MeasurePro", closeMeasureProClientDelegate);
                MethodDictionary.Register("Open ScaleBar Check Menu", scaleBarCheckOpen);
                MethodDictionary.Register("Close ScaleBar Check Menu", scaleBarCheckClose);

                //Geometry Features
                MethodDictionary.ErrorBlDel ExitCurrentModeFuncDelegate = ExitCurrentModeFunc;
                // StartFeatureProbe has its own type, ErrorStartProbingDel. StopFeatureProbe and
                // ExitCurrentModeFunc share ErrorBlDel, and undo, resume and pause take nothing.
                MethodDictionary.ErrorStartProbingDel StartFeatureProbeFuncDelegate = StartFeatureProbe;
                MethodDictionary.ErrorBlDel StopFeatureProbeFuncDelegate = StopFeatureProbe;
                MethodDictionary.ErrorDel UndoFeatureProbingFuncDelegate = UndoFeatureProbing;
                MethodDictionary.ErrorDel ResumeProbingFuncDelegate = ResumeProbing;
                MethodDictionary.ErrorDel PauseProbingFuncDelegate = PauseProbing;
                MethodDictionary.ErrorStrDel StartCADInspectionFuncDelegate = StartCADInspection;
                // Align321 (ErrorAlignFeatureDel) is "3-2-1 Alignment" and StartAlign321
                // (ErrorDel) is "Start 3-2-1 Mode". ErrorAlignFeatureDel is also the type bound
                // for AlignFeatures in the Alignment section.
                MethodDictionary.ErrorAlignFeatureDel Align321Delegate = Align321;
                MethodDictionary.ErrorDel StartAlign321Delegate = StartAlign321;
                MethodDictionary.ErrorDel StartAlignPLPModeDelegate = StartAlignPLPMode;

                MethodDictionary.Register("Exit Current Mode", ExitCurrentModeFuncDelegate);
                // Probing commands are registered in the order their delegates were declared.
                MethodDictionary.Register("Start Probing Mode", StartFeatureProbeFuncDelegate);
                MethodDictionary.Register("Stop Probing Mode", StopFeatureProbeFuncDelegate);
                MethodDictionary.Register("Undo Last Probe", UndoFeatureProbingFuncDelegate);
                MethodDictionary.Register("Resume Probing", ResumeProbingFuncDelegate);
                MethodDictionary.Register("Pause Probing", PauseProbingFuncDelegate);
                MethodDictionary.Register("Start CAD Inspection", StartCADInspectionFuncDelegate);
                // "Start 3-2-1 Mode", "3-2-1 Alignment" and "Start PLP Mode" reach three different
                // methods.
                MethodDictionary.Register("Start 3-2-1 Mode", StartAlign321Delegate);
                MethodDictionary.Register("3-2-1 Alignment", Align321Delegate);
                MethodDictionary.Register("Start PLP Mode", StartAlignPLPModeDelegate);

                // AddInstruments (ErrorDeviceDel) and AddSupportingInstruments
                // (ErrorSuppDeviceDel) are registered right after, under the Align Device
                // Positions comment.
                MethodDictionary.ErrorDeviceDel AddInstrumentDelegate = AddInstruments;
                MethodDictionary.ErrorSuppDeviceDel AddSupportingInstrumentDelegate = AddSupportingInstruments;

                //Align Device Positions Category
                MethodDictionary.Register("Add Instrument", AddInstrumentDelegate);
                MethodDictionary.Register("Add Supporting Instrument", AddSupportingInstrumentDelegate);
                //Scripting Function
                MethodDictionary.ErrorStrStrBlBlBlDel MatrixFileAlignmentDelegate = MatrixFileAlignment;
                // MatrixFileAlignment, typed ErrorStrStrBlBlBlDel, is declared and registered as
                // "Matrix File Alignment".
                MethodDictionary.Register("Matrix File Alignment", MatrixFileAlignmentDelegate);

                // Fit Commands
                MethodDictionary.ErrorStrFTypeDbleDel FitPlaneDelegate = FitPlane;
                // Seven fit methods (FitPlane, FitCircle, FitSphere, FitCylinder, FitSlot, FitLine
                // and FitCone) are each bound three times, once for each name form: "Fit X", "Fit
                // X to Points" and "Fit X to Group". The declared type of each local picks which
                // overload of the method that name reaches.
                MethodDictionary.ErrorStrFTypeDbleDbleStrDel FitCircleDelegate = FitCircle;
                MethodDictionary.ErrorStrFTypeDbleDbleDel FitSphereDelegate = FitSphere;
                MethodDictionary.ErrorStrFTypeDbleDbleDel FitCylinderDelegate = FitCylinder;
                MethodDictionary.ErrorStrFTypeDbleDbleStrDel FitSlotDelegate = FitSlot;
                MethodDictionary.ErrorStrFTypeDbleDel FitLineDelegate = FitLine;
                MethodDictionary.ErrorStrFTypeDbleDbleDel FitConeDelegate = FitCone;
                // The locals for the "to Points" names. Their delegate types end in LstStr, which
                // is how these lines select overloads different from the plain forms above.
                MethodDictionary.ErrorStrFTypeDbleLstStrDel FitPlaneToPointsDelegate = FitPlane;
                MethodDictionary.ErrorStrFTypeDbleDbleStrLstStrDel FitCircleToPointsDelegate = FitCircle;
                MethodDictionary.ErrorStrFTypeDbleDbleLstStrDel FitSphereToPointsDelegate = FitSphere;
                MethodDictionary.ErrorStrFTypeDbleDbleLstStrDel FitCylinderToPointsDelegate = FitCylinder;
                MethodDictionary.ErrorStrFTypeDbleDbleStrLstStrDel FitSlotToPointsDelegate = FitSlot;
                MethodDictionary.ErrorStrFTypeDbleLstStrDel FitLineToPointsDelegate = FitLine;
                MethodDictionary.ErrorStrFTypeDbleDbleLstStrDel FitConeToPointsDelegate = FitCone;
                // The locals for the "to Group" names, one per fit method, in the same order as
                // the two sets above.
                MethodDictionary.ErrorStrFTypeDbleStrDel FitPlaneToGroupDelegate = FitPlane;
                MethodDictionary.ErrorStrFTypeDbleDbleStrStrDel FitCircleToGroupDelegate = FitCircle;
                MethodDictionary.ErrorStrFTypeDbleDbleStrDel FitSphereToGroupDelegate = FitSphere;
                MethodDictionary.ErrorStrFTypeDbleDbleStrDel FitCylinderToGroupDelegate = FitCylinder;
                MethodDictionary.ErrorStrFTypeDbleDbleStrDel FitSlotToGroupDelegate = FitSlot;
                MethodDictionary.ErrorStrFTypeDbleStrDel FitLineToGroupDelegate = FitLine;
                MethodDictionary.ErrorStrFTypeDbleDbleStrDel FitConeToGroupDelegate = FitCone;

                // The plain fit names bind the first set of locals.
                MethodDictionary.Register("Fit Plane", FitPlaneDelegate);
                MethodDictionary.Register("Fit Circle", FitCircleDelegate);
                MethodDictionary.Register("Fit Sphere", FitSphereDelegate);
                MethodDictionary.Register("Fit Cylinder", FitCylinderDelegate);
                MethodDictionary.Register("Fit Slot", FitSlotDelegate);
                MethodDictionary.Register("Fit Line", FitLineDelegate);
                MethodDictionary.Register("Fit Cone", FitConeDelegate);
                // The "to Points" names bind the second set of locals.
                MethodDictionary.Register("Fit Plane to Points", FitPlaneToPointsDelegate);
                MethodDictionary.Register("Fit Circle to Points", FitCircleToPointsDelegate);
                MethodDictionary.Register("Fit Sphere to Points", FitSphereToPointsDelegate);
                MethodDictionary.Register("Fit Cylinder to Points", FitCylinderToPointsDelegate);
                MethodDictionary.Register("Fit Slot to Points", FitSlotToPointsDelegate);
                MethodDictionary.Register("Fit Line to Points", FitLineToPointsDelegate);
                MethodDictionary.Register("Fit Cone to Points", FitConeToPointsDelegate);
                // The "to Group" names bind the third set of locals.
                MethodDictionary.Register("Fit Plane to Group", FitPlaneToGroupDelegate);
                MethodDictionary.Register("Fit Circle to Group", FitCircleToGroupDelegate);
                MethodDictionary.Register("Fit Sphere to Group", FitSphereToGroupDelegate);
                MethodDictionary.Register("Fit Cylinder to Group", FitCylinderToGroupDelegate);
                MethodDictionary.Register("Fit Slot to Group", FitSlotToGroupDelegate);
                MethodDictionary.Register("Fit Line to Group", FitLineToGroupDelegate);
                MethodDictionary.Register("Fit Cone to Group", FitConeToGroupDelegate);

                //LR
                MethodDictionary.TErrorLinearRailConnectDel LinearRailConnectDelegate = LinearRailConnectCommandFunc;
                // Linear rail connect is LinearRailConnectCommandFunc, typed
                // TErrorLinearRailConnectDel, and disconnect is DisconnectLinearRail. The
                // remaining LR commands are registered in the LR CommandLine section below.
                MethodDictionary.ErrorDel LinearRailDisconnectDelegate = DisconnectLinearRail;
                MethodDictionary.Register("LR Connect", LinearRailConnectDelegate);
                // "LR Disconnect" reaches DisconnectLinearRail, while "LD Disconnect" above
                // reaches LRDisconnect.
                MethodDictionary.Register("LR Disconnect", LinearRailDisconnectDelegate);

                //Pointcloud Data
                MethodDictionary.ErrorImportDataDel ImportAllDataDelegate = ImportAll;
                // Pointcloud data handlers mix TreeModel methods with this class's ImportAll,
                // CalculateNormals, DeletePoints, DeleteLastPoint and DeletePointclouds.
                MethodDictionary.ErrorStrDel ExtractPointFeaturesFromPCDelegate = TreeModel.ExtractPointFeaturesFromPC;
                MethodDictionary.ErrorStrDel CalculateNormalsDelegate = CalculateNormals;
                MethodDictionary.ErrorLstStrBlDel SendPointCloudsToPolyWorksDelegate = TreeModel.SendPointCloudsToPolyWorks;
                MethodDictionary.ErrorLstStrDel DeletePointsDelegate = DeletePoints;
                MethodDictionary.ErrorDel DeleteLastPointDelegate = DeleteLastPoint;
                MethodDictionary.ErrorLstStrDel DeletePointcloudsDelegate = DeletePointclouds;
                // TreeModel.GroupAllNominalAndMeasuredScript is "Pair Nominal and Measured". The
                // model tree section also registers "Group Nominal and Measured" and "Group
                // Nominal and Multiple Measured", which bind two other TreeModel methods.
                MethodDictionary.ErrorLstStrLstStrDel PairNominalAndMeasuredDelegate = TreeModel.GroupAllNominalAndMeasuredScript;
                MethodDictionary.ErrorDel ClearAllPointCloudsDelegate = TreeModel.ClearAllPointClouds;
                // TreeModel.DoAutoQVC (ErrorLstStrBlStrDel) is registered as "LD Auto QVC" even
                // though it sits in this section.
                MethodDictionary.ErrorLstStrBlStrDel AutoQVCDelegate = TreeModel.DoAutoQVC;
                MethodDictionary.ErrorLstStrDel DeleteFeaturesDelegate = TreeModel.ScriptDeleteMultipleFeatures;
                MethodDictionary.ErrorStrStrBlDel RenameFeatureDelegate = TreeModel.RenameFeature;
                MethodDictionary.ErrorFeaturePropDel SetFeaturePropertiesDelegate = TreeModel.ScriptUpdateFeatureProperties;
                // TreeModel.DeleteDevicePositionNode is "Delete Device Position". "Delete Device
                // Position Frames" in the model tree section uses a different method.
                MethodDictionary.ErrorStrBlDel DeleteDevicePositionDelegate = TreeModel.DeleteDevicePositionNode;
                MethodDictionary.ErrorLstStrDel MergePointcloudsDelegate = TreeModel.MergePointclouds;
                MethodDictionary.ErrorStrStrDel RenamePointcloudDelegate = TreeModel.RenamePointCloud;
                MethodDictionary.ErrorLstStrStrBlDel MirrorPointcloudsDelegate = TreeModel.MirrorPointClouds;
                MethodDictionary.ErrorStrStrDel RenamePointDelegate = TreeModel.RenamePoint;
                // MovePointClouds (ErrorStrStrStrBlDel) is "Move Pointclouds" and
                // CreateDuplicatePointCloud (ErrorStrStrDel) is "Duplicate A Pointcloud".
                MethodDictionary.ErrorStrStrStrBlDel MovePointcloudsDelegate = TreeModel.MovePointClouds;
                MethodDictionary.ErrorStrStrDel DuplicatePointcloudDelegate = TreeModel.CreateDuplicatePointCloud;

                // Registration starts with "Import All Data", followed by the two LT point-to
                // names, whose delegates were built in the LD Scan section.
                MethodDictionary.Register("Import All Data", ImportAllDataDelegate);
                // "LT Point to" shares the LD delegate; "LT Point to Set XYZ" has its own, which
                // points the tracker.
                MethodDictionary.Register("LT Point to", PointToDelegate);
                MethodDictionary.Register("LT Point to Set XYZ", LTPointDelegate);
                MethodDictionary.Register("Extract Point Features From PC", ExtractPointFeaturesFromPCDelegate);
                MethodDictionary.Register("Calculate Normal", CalculateNormalsDelegate);
                MethodDictionary.Register("Send PointClouds To PolyWorks", SendPointCloudsToPolyWorksDelegate);
                MethodDictionary.Register("Delete Points", DeletePointsDelegate);
                MethodDictionary.Register("Delete Last Point", DeleteLastPointDelegate);
                MethodDictionary.Register("Pair Nominal and Measured", PairNominalAndMeasuredDelegate);
                MethodDictionary.Register("Delete PointClouds", DeletePointcloudsDelegate);
                MethodDictionary.Register("Clear All PointClouds", ClearAllPointCloudsDelegate);
                // "LD Auto QVC" is registered among the pointcloud commands.
                MethodDictionary.Register("LD Auto QVC", AutoQVCDelegate);
                MethodDictionary.Register("Delete Features", DeleteFeaturesDelegate);
                MethodDictionary.Register("Rename Feature", RenameFeatureDelegate);
                MethodDictionary.Register("Set Feature Properties", SetFeaturePropertiesDelegate);
                MethodDictionary.Register("Delete Device Position", DeleteDevicePositionDelegate);
                MethodDictionary.Register("Merge Pointclouds", MergePointcloudsDelegate);
                MethodDictionary.Register("Rename Pointcloud", RenamePointcloudDelegate);
                MethodDictionary.Register("Mirror Pointclouds", MirrorPointcloudsDelegate);
                MethodDictionary.Register("Rename Point", RenamePointDelegate);
                MethodDictionary.Register("Move Pointclouds", MovePointcloudsDelegate);
                // The last pointcloud registration. The PLP, frame and mirror delegates follow.
                MethodDictionary.Register("Duplicate A Pointcloud", DuplicatePointcloudDelegate);

                // Geometry Features PLP
                MethodDictionary.ErrorPlaneLinePointDel PLPDelegate = PLP;
                // This class's AddFrameToDevicePosition (ErrorMakeFrameDel) is "Add Frame".
                // TreeModel also has an AddFrameToDevicePosition, bound as ErrorStrStrBlDel in the
                // model tree section, which is "Add Frame Menu".
                MethodDictionary.ErrorMakeFrameDel MakeFrameDelegate = AddFrameToDevicePosition;
                // TreeModel.MirrorFeatures uses the same ErrorLstStrStrBlDel type as
                // TreeModel.MirrorPointClouds above.
                MethodDictionary.ErrorLstStrStrBlDel MirrorFeatureDelegate = TreeModel.MirrorFeatures;

                // Scripting Control
                MethodDictionary.ErrorLstStrNomialDel SetPointAsNominalDelegate = TreeModel.SetPointAsNominalOrMeasured;
                // SetPointAsNominalOrMeasured and SetFeatureAsNominal share ErrorLstStrNomialDel
                // and become the two "Set ... As Nominal/Measured" commands.
                MethodDictionary.ErrorLstStrNomialDel SetFeatureAsNominalDelegate = TreeModel.SetFeatureAsNominal;
                MethodDictionary.ErrorStrDel SetActiveFrameDelegate = TreeModel.SetActiveCoordinateFrame;
                // SetActiveCoordinateFrame (ErrorStrDel) is "Set Active Frame".
                // SetWorldFrameAsActiveFrame (ErrorDel) is the separate world frame command, and
                // ResetFrameToidentity is "Reset Frame to Identity".
                MethodDictionary.ErrorDel SetWorldFrameAsActiveFrameDelegate = TreeModel.SetWorldFrameAsActiveFrame;
                MethodDictionary.ErrorStrStrDel ResetFrameToIdentityDelegate = TreeModel.ResetFrameToidentity;
                // NewProject is bound twice: through ErrorStrTenBlDel for "New Project" and
                // through TErrorStrBlDel for "New Project Button". The two types select two
                // overloads.
                MethodDictionary.ErrorStrTenBlDel NewProjectDelegate = NewProject;
                MethodDictionary.TErrorStrBlDel NewProjectButtonDelegate = NewProject;
                // TreeModel.MoveDevicePosition is registered as "Move Instrument".
                MethodDictionary.ErrorStrDel MoveInstrumentDelegate = TreeModel.MoveDevicePosition;

                MethodDictionary.Register("Set Point As Nominal/Measured", SetPointAsNominalDelegate);
                MethodDictionary.Register("Set Feature As Nominal/Measured", SetFeatureAsNominalDelegate);
                MethodDictionary.Register("Set Active Frame", SetActiveFrameDelegate);
                MethodDictionary.Register("Set World Frame As Active Frame", SetWorldFrameAsActiveFrameDelegate);
                MethodDictionary.Register("Reset Frame to Identity", ResetFrameToIdentityDelegate);
                MethodDictionary.Register("Move Instrument", MoveInstrumentDelegate);
                MethodDictionary.Register("New Project", NewProjectDelegate);
                // The button form binds the TErrorStrBlDel overload of NewProject.
                MethodDictionary.Register("New Project Button", NewProjectButtonDelegate);
                
                MethodDictionary.Register("Align Plane-Line-Point", PLPDelegate);
                MethodDictionary.Register("Add Frame", MakeFrameDelegate);
                // No named MethodDictionary delegate type is used here. Constructing the Func
                // explicitly gives the method group CreateFrameThreeFeat its type and selects the
                // overload with exactly this parameter list. If any parameter of
                // CreateFrameThreeFeat changes, this Func must change to match or the line stops
                // compiling.
                MethodDictionary.Register("Create Frame From Features", new Func<string, string, string, AxisForAlignment, bool, bool, bool, string, bool, MPError.ErrorCode>(CreateFrameThreeFeat));
                MethodDictionary.Register("Mirror Features", MirrorFeatureDelegate);

                //Alignment, Extraction, Measurements
                MethodDictionary.ErrorAlignFeatureDel AlignFeaturesDelegate = AlignFeatures;
                // AlignFeatures (ErrorAlignFeatureDel) is "Align via Features" and
                // CADAlignFeatures (ErrorAlignFeatureCADDel) is "Align Device Positions". The
                // Utility Tab binds an ErrorDel overload of AlignFeatures as "Align Features
                // Menu".
                MethodDictionary.ErrorAlignFeatureCADDel CADAlignFeaturesDelegate = CADAlignFeatures;
                // ExtractMeasured is "Extract Measured".
                // TreeModel.AutoFeatureExtractionAllFeatures is "Extract All Measured" and
                // TreeModel.ExtractFeaturesFromCAD is "Extract Features From CAD", and those two
                // share ErrorStrExtrFeatEnumDel.
                MethodDictionary.ErrorLstStrDel ExtractMeasuredFeaturesDelegate = ExtractMeasured;

                MethodDictionary.ErrorStrExtrFeatEnumDel AutoFeatureExtractionDelegate = TreeModel.AutoFeatureExtractionAllFeatures;
                MethodDictionary.ErrorStrExtrFeatEnumDel ExtractFeaturesFromCADDelegate = TreeModel.ExtractFeaturesFromCAD;

                //Report
                MethodDictionary.ErrorLstStrBlDel AddSelectedFeaturesToReportDelegate = AddSelectedFeaturesToReport;
                // Three report adders share ErrorLstStrBlDel, while AddAllAvailableDataToReport
                // has its own ErrorAddtoReportDel. Saving to PDF and Excel goes to TreeModel.
                MethodDictionary.ErrorLstStrBlDel AddSelectedRelationshipToReportDelegate = AddSelectedRelationshipToReport;
                MethodDictionary.ErrorLstStrBlDel AddSelectedPointFeaturesToReportDelegate = AddSelectedPointFeaturesToReport;
                MethodDictionary.ErrorAddtoReportDel AddAllAvailableDataToReportDelegate = AddAllAvailableDataToReport;
                MethodDictionary.ErrorStrStrDel SaveReportToPdfDelegate = TreeModel.ScriptSaveReportAsPDF;
                MethodDictionary.ErrorStrStrDel SaveReportToExcelDelegate = TreeModel.ScriptSaveReportAsExcel;

                // SetDevicePositionActiveForScript and SetAlignmentFrameActiveForScript are "Set
                // Active Device Position" and "Set Active Device Frame".
                MethodDictionary.ErrorStrBlDel SetActiveDevicePositionDelegate = TreeModel.SetDevicePositionActiveForScript;
                MethodDictionary.ErrorStrStrBlDel SetActiveDeviceFrameDelegate = TreeModel.SetAlignmentFrameActiveForScript;

                MethodDictionary.ErrorLstStrDel SelectAllPointcloudsDelegate = TreeModel.SelectAllPointclouds;
                // MeasureDistance and MeasureAngle are overloaded. The ErrorStrStrStrDel forms
                // here are "Measure Distance" and "Measure Angle"; the ErrorDel forms bound in the
                // Utility Tab are "Measure Distance Menu" and "Measure Angle Menu".
                MethodDictionary.ErrorStrStrStrDel MeasureDistanceCLIDelegate = MeasureDistance;
                MethodDictionary.ErrorStrStrStrDel MeasureAngleCLIDelegate = MeasureAngle;
                // TreeModel.ExtractFeaturesFromPoints is registered as "Fit Feature From Group".
                MethodDictionary.ErrorStrDel FitFeatureFromGroupDelegate = TreeModel.ExtractFeaturesFromPoints;
                MethodDictionary.ErrorLstStrDel SetPointAsLaserRadarPointDelegate = TreeModel.SetPointAsLaserRadarPoint;
                MethodDictionary.ErrorLstStrDel SetPointAsLaserTrackerPointDelegate = TreeModel.SetPointAsLaserTrackerPoint;
                // ShowOrHidePointCloudNodes is typed ErrorBlLstStrDel, the type also used for the
                // feature, CAD, path, instrument and coordinate frame visibility toggles.
                MethodDictionary.ErrorBlLstStrDel TogglePointcloudVisibilityDelegate = TreeModel.ShowOrHidePointCloudNodes;

                // RemoveOutliers uses its own ErrorRemoveOutDel. The toolbar's "Remove Outlier
                // Menu" binds TreeModel.RemovePointCloudOutlier instead.
                MethodDictionary.ErrorRemoveOutDel RemoveOutliersDelegate = RemoveOutliers;

                MethodDictionary.Register("Align via Features", AlignFeaturesDelegate);
                MethodDictionary.Register("Align Device Positions", CADAlignFeaturesDelegate);
                MethodDictionary.Register("Extract Measured", ExtractMeasuredFeaturesDelegate);
                MethodDictionary.Register("Extract All Measured", AutoFeatureExtractionDelegate);
                MethodDictionary.Register("Extract Features From CAD", ExtractFeaturesFromCADDelegate);
                MethodDictionary.Register("Set Point as LD Point", SetPointAsLaserRadarPointDelegate);
                MethodDictionary.Register("Set Point as LT Point", SetPointAsLaserTrackerPointDelegate);

                MethodDictionary.Register("Add Features to Report", AddSelectedFeaturesToReportDelegate);
                MethodDictionary.Register("Add Relationships to Report", AddSelectedRelationshipToReportDelegate);
                MethodDictionary.Register("Add Point Features to Report", AddSelectedPointFeaturesToReportDelegate);

                // The report commands and the active device commands below bind the delegates
                // declared above in the same order.
                MethodDictionary.Register("Add All Data to Report", AddAllAvailableDataToReportDelegate);
                MethodDictionary.Register("Save Report to PDF", SaveReportToPdfDelegate);
                MethodDictionary.Register("Save Report to Excel", SaveReportToExcelDelegate);

                MethodDictionary.Register("Set Active Device Position", SetActiveDevicePositionDelegate);
                MethodDictionary.Register("Set Active Device Frame", SetActiveDeviceFrameDelegate);

                // TreeModel.SelectAllPointclouds is registered as "Select All Points in
                // Pointcloud".
                MethodDictionary.Register("Select All Points in Pointcloud", SelectAllPointcloudsDelegate);
                MethodDictionary.Register("Measure Distance", MeasureDistanceCLIDelegate);
                MethodDictionary.Register("Measure Angle", MeasureAngleCLIDelegate);
                MethodDictionary.Register("Fit Feature From Group", FitFeatureFromGroupDelegate);
                MethodDictionary.Register("Toggle Pointcloud Visibility", TogglePointcloudVisibilityDelegate);
                MethodDictionary.Register("Remove Outliers", RemoveOutliersDelegate);

                //ColorMap
                MethodDictionary.ErrorStrLstStrCMapTypeDel ColorMapCreateCADColorMapDelegate = TreeModel.CreateCADColorMap;
                // Both colormap commands come from TreeModel. CreateCADColorMap has the dedicated
                // ErrorStrLstStrCMapTypeDel, and CreateFeatureColorMap uses ErrorStrDel.
                MethodDictionary.ErrorStrDel ColorMapCreateFeatureColorMapDelegate = TreeModel.CreateFeatureColorMap;

                MethodDictionary.Register("Create CAD Colormap",ColorMapCreateCADColorMapDelegate);
                MethodDictionary.Register("Create Feature Colormap", ColorMapCreateFeatureColorMapDelegate);

                //Data Handle
                MethodDictionary.ErrorDel CloseAllOpenReportDialogDel = TreeModel.CloseAllOpenReportDialogs;
                // TreeModel.CloseAllOpenReportDialogs is "Close All Open Report Dialog". It is
                // declared and registered on consecutive lines.
                MethodDictionary.Register("Close All Open Report Dialog", CloseAllOpenReportDialogDel);

                //PLC
                MethodDictionary.ErrorDel SendFinishedScanToPLCDelegate = TreeModel.SendFinishedScanToPLC;

                // PLC and SPC each get a scan-finished command from TreeModel, "PLC Send Scan
                // Finished" and "SPC Send Scan Finished". Each is declared next to its
                // registration.
                MethodDictionary.Register("PLC Send Scan Finished", SendFinishedScanToPLCDelegate);
                MethodDictionary.ErrorDel SendScanFinishedToSPCDelegate = TreeModel.SendScanFinishedToSPC;
                MethodDictionary.Register("SPC Send Scan Finished", SendScanFinishedToSPCDelegate);

                // LR Categroy CommandLine
                MethodDictionary.ErrorDel LinearRailStartSigleSessionDelegate = TreeModel.LinearRailStartSession;
                // The linear rail session commands. Most take nothing through ErrorDel and come
                // from TreeModel.
                MethodDictionary.ErrorDel LinearRailEndSigleSessionDelegate = TreeModel.LinearRailEndSession;
                MethodDictionary.ErrorDel LinearRailHomeDelegate = TreeModel.LinearRailHome;
                MethodDictionary.ErrorDel LinearRailDisableUserDelegate = TreeModel.LinearRailDisableUser;
                MethodDictionary.ErrorDel LinearRailClearAllErrorsDelegate = TreeModel.LinearRailClearAllErrors;
                MethodDictionary.ErrorDel LinearRailStopDaemonDelegate = TreeModel.LinearRailStopDaemon;
                MethodDictionary.ErrorDel LinearRailStopAllDaemonsDelegate = TreeModel.LinearRailStopAllDaemons;
                // OnMoveReportE and LinearRailSetProp share ErrorDblDel and are registered as "LR
                // On Move Report" and "LR Set Speed".
                MethodDictionary.ErrorDblDel LinearRailOnMoveReportDelegate = TreeModel.OnMoveReportE;
                MethodDictionary.ErrorDblDel LinearRailSetPropDelegate = TreeModel.LinearRailSetProp;
                // Single-axis and multi-axis moves are separate commands. TreeModel.LinearRailGoTo
                // (ErrorLRAxesDblDel) is "LR Go To", and this class's LRGoTo (ErrorLRGoToDel) is
                // "LR Multi-Axis Go To".
                MethodDictionary.ErrorLRAxesDblDel LinearRailGoToDelegate = TreeModel.LinearRailGoTo;
                MethodDictionary.ErrorLRGoToDel LinearRailMultiAxisGoToDelegate = LRGoTo;
                // Rotary moves follow the same split. TreeModel.GoToRotatry (ErrorRTAxesDblDel) is
                // "LR Turn To", and this class's GoToRotatry (ErrorGoToRotaryDel) is "LR
                // Multi-Axis Turn To".
                MethodDictionary.ErrorRTAxesDblDel RotatryXYZGoToDelegate = TreeModel.GoToRotatry;
                MethodDictionary.ErrorGoToRotaryDel RotatryXYZGoToInterfaceDelegate = GoToRotatry;
                MethodDictionary.ErrorDel LinearRailEnableUserDelegate = TreeModel.LinearRailEnableUser;
                MethodDictionary.ErrorDel LinearRailAbortEDelegate = TreeModel.LinearRailAbortE;
                // LinearRailEnableDisableUserCommandFunc (ErrorBlDel) is "LR Toggle User Control",
                // separate from "LR Enable User" and "LR Disable User".
                MethodDictionary.ErrorBlDel LinearRailEnableDisableUserCommandFuncDelegate = LinearRailEnableDisableUserCommandFunc;
                // Registrations follow the declaration order above.
                MethodDictionary.Register("LR Start Session", LinearRailStartSigleSessionDelegate);
                MethodDictionary.Register("LR End Session", LinearRailEndSigleSessionDelegate);
                MethodDictionary.Register("LR Home", LinearRailHomeDelegate);
                MethodDictionary.Register("LR Disable User", LinearRailDisableUserDelegate);
                MethodDictionary.Register("LR Clear All Errors", LinearRailClearAllErrorsDelegate);
                MethodDictionary.Register("LR Stop Daemon", LinearRailStopDaemonDelegate);
                MethodDictionary.Register("LR Stop All Daemons", LinearRailStopAllDaemonsDelegate);
                MethodDictionary.Register("LR On Move Report", LinearRailOnMoveReportDelegate);
                MethodDictionary.Register("LR Set Speed", LinearRailSetPropDelegate);
                MethodDictionary.Register("LR Go To", LinearRailGoToDelegate);
                MethodDictionary.Register("LR Multi-Axis Go To", LinearRailMultiAxisGoToDelegate);
                MethodDictionary.Register("LR Turn To", RotatryXYZGoToDelegate);
                MethodDictionary.Register("LR Multi-Axis Turn To", RotatryXYZGoToInterfaceDelegate);
                MethodDictionary.Register("LR Enable User", LinearRailEnableUserDelegate);
                MethodDictionary.Register("LR AbortE", LinearRailAbortEDelegate);
                MethodDictionary.Register("LR Toggle User Control", LinearRailEnableDisableUserCommandFuncDelegate);

                //I360
                MethodDictionary.ErrorConnectDel I360HeadConnectDelegate = I360HeadConnectCommandFunc;
                // The i360 connect, settings and real-time data handlers are on this class; only
                // the move comes from TreeModel.I360HeadGoTo (ErrorDblDel). The i360 settings menu
                // is registered in the Shortcut section.
                MethodDictionary.ErrorDblDel I360HeadGoToDelegate = TreeModel.I360HeadGoTo;
                MethodDictionary.ErrorCommSettingsDel I360HeadSettingsDelegate = SetI360HeadSettings;
                MethodDictionary.ErrorDel I360HeadRTDataDelegate = I360HeadRTDataCommandFunc;
                MethodDictionary.Register("i360 Connect", I360HeadConnectDelegate);
                MethodDictionary.Register("i360 Go To", I360HeadGoToDelegate);
                MethodDictionary.Register("i360 Settings", I360HeadSettingsDelegate);
                MethodDictionary.Register("i360 RT Data", I360HeadRTDataDelegate);

                //IScan
                MethodDictionary.TErrorDel IScanLiteScannerConnectDelegate = IScanLiteScannerConnect;
                // iScanLite scanner connect and tracker connect are separate TErrorDel commands.
                // IScanConnectCommandFunc (TErrorBlDel) is the combined "iScanLite Connect" and
                // DisconnectIScan is "iScanLite Disconnect".
                MethodDictionary.TErrorDel IScanLiteTrackerConnectDelegate = IScanLiteTrackerConnect;
                MethodDictionary.ErrorDel DisconnectIScanDelegate = DisconnectIScan;
                MethodDictionary.TErrorBlDel IScanLiteConnectDelegate = IScanConnectCommandFunc;
                // Start scan uses TErrorISScanDel and stop scan uses TErrorDel. The mark point
                // commands take nothing.
                MethodDictionary.TErrorISScanDel IScanLiteStartScanDelegate = IScanLiteStartScan;
                MethodDictionary.TErrorDel IScanLiteStopScanDelegate = IScanStopScanCommandFunc;
                MethodDictionary.ErrorDel IScanLiteShowHideMarkPointsDelegate = IScanShowHideMarkPointsCommandFunc;
                MethodDictionary.ErrorDel IScanLiteClearMarkPointsDelegate = IScanClearMarkPointsCommandFunc;
                // IScanLiteSettings has its own ErrorLiteSettingsDel type, and
                // IScanConfigurationCommandFunc is "iScanLite Configuration".
                MethodDictionary.ErrorLiteSettingsDel IScanLiteLiteSettingsDelegate = IScanLiteSettings;
                MethodDictionary.ErrorDel IScanLiteConfigurationDelegate = IScanConfigurationCommandFunc;
                MethodDictionary.Register("iScanLite Scanner Connect", IScanLiteScannerConnectDelegate);
                MethodDictionary.Register("iScanLite Tracker Connect", IScanLiteTrackerConnectDelegate);
                MethodDictionary.Register("iScanLite Disconnect", DisconnectIScanDelegate);
                MethodDictionary.Register("iScanLite Connect", IScanLiteConnectDelegate);
                MethodDictionary.Register("iScanLite Start Scan", IScanLiteStartScanDelegate);
                MethodDictionary.Register("iScanLite Stop Scan", IScanLiteStopScanDelegate);
                MethodDictionary.Register("iScanLite Toggle Marks", IScanLiteShowHideMarkPointsDelegate);
                MethodDictionary.Register("iScanLite Clear Marks", IScanLiteClearMarkPointsDelegate);
                MethodDictionary.Register("iScanLite Settings", IScanLiteLiteSettingsDelegate);
                MethodDictionary.Register("iScanLite Configuration", IScanLiteConfigurationDelegate);

                //Progage
                MethodDictionary.ErrorConnectDel ProgageConnectCommandDelegate = ProGageConnectCommandFunc;
                // All ProGage handlers are on this class. Only the connection command uses
                // ErrorConnectDel; probing, scan, calibration and configuration are ErrorDel.
                MethodDictionary.ErrorDel ProgageContiProbeDelegate = ProGageContinuousProbingCommandFunc;
                MethodDictionary.ErrorDel ProgageScanDelegate = ProGageScanCommandFunc;
                MethodDictionary.ErrorDel ProgageCalibrationDelegate = ProGageCalibrateCommandFunc;
                MethodDictionary.ErrorDel ProgageConfigurationDelegate = ProGageConfigurationCommandFunc;
                MethodDictionary.Register("Progage Connection", ProgageConnectCommandDelegate);
                MethodDictionary.Register("Progage Continuous Probing", ProgageContiProbeDelegate);
                MethodDictionary.Register("Progage Scan", ProgageScanDelegate);
                MethodDictionary.Register("Progage Calibration", ProgageCalibrationDelegate);
                MethodDictionary.Register("Progage Configuration", ProgageConfigurationDelegate);

                //SPointCreation
                MethodDictionary.ErrorStrDblDblDblDel SPointNume = TreeModel.ScriptCreatePointNumerical;
                // All point construction commands come from TreeModel. ScriptIntersectPointPlane,
                // ScriptIntersectPointLine and ScriptProjectPointPlane are registered as "Create
                // Point From Plane Intersection", "Create Point From Line Intersection" and
                // "Create Projected Point".
                MethodDictionary.ErrorStrStrDel SPointCenter = TreeModel.ScriptCreatePointCenters;
                MethodDictionary.ErrorStrStrDel SPointLineEnd = TreeModel.ScriptCreatePointLineEndpoints;
                MethodDictionary.ErrorStrStrStrDel SPointAverage = TreeModel.ScriptCreatePointAverage;
                MethodDictionary.ErrorStrStrStrDblDel SPointOffset = TreeModel.ScriptCreatePointOffset;
                MethodDictionary.ErrorStrStrStrStrDel SPointPlane = TreeModel.ScriptIntersectPointPlane;
                MethodDictionary.ErrorStrStrStrDel SPointLine = TreeModel.ScriptIntersectPointLine;
                MethodDictionary.ErrorStrStrStrDel SPointProjection = TreeModel.ScriptProjectPointPlane;

                MethodDictionary.Register("Create Point Numerically", SPointNume);
                MethodDictionary.Register("Create Feature Center Point", SPointCenter);
                MethodDictionary.Register("Create Line Endpoints", SPointLineEnd);
                MethodDictionary.Register("Create Average Point", SPointAverage);
                MethodDictionary.Register("Create Offset Point", SPointOffset);
                MethodDictionary.Register("Create Point From Plane Intersection", SPointPlane);
                MethodDictionary.Register("Create Point From Line Intersection", SPointLine);
                MethodDictionary.Register("Create Projected Point", SPointProjection);

                //SPlaneCreation
                MethodDictionary.ErrorStrNineDblDel SPlaneNume = TreeModel.ScriptCreatePlaneNumerical;
                // ScriptCreatePlaneNumerical uses the same delegate type as
                // ScriptCreateConeNumerical in the cone section, ErrorStrNineDblDel.
                MethodDictionary.ErrorStrStrDel SPlaneFeat = TreeModel.ScriptCreatePlaneFeature;
                // ScriptCreatePlanePointAxis and ScriptCreatePlanePointNormal share
                // ErrorStrStrStrDel and are the two "Create Plane From Point & ..." commands.
                // ScriptCreatePlaneFeature is "Create 2D Feature Plane".
                MethodDictionary.ErrorStrStrStrDel SPlanePA = TreeModel.ScriptCreatePlanePointAxis;
                MethodDictionary.ErrorStrStrStrDel SPlanePN = TreeModel.ScriptCreatePlanePointNormal;
                MethodDictionary.ErrorStrStrStrDel SPlaneAverage = TreeModel.ScriptCreatePlaneAverage;
                MethodDictionary.ErrorStrStrStrDblDel SPlaneOffset = TreeModel.ScriptCreatePlaneOffset;

                MethodDictionary.Register("Create Plane Numerically", SPlaneNume);
                MethodDictionary.Register("Create 2D Feature Plane", SPlaneFeat);
                MethodDictionary.Register("Create Plane From Point & Axis", SPlanePA);
                MethodDictionary.Register("Create Plane From Point & Normal", SPlanePN);
                MethodDictionary.Register("Create Average Plane", SPlaneAverage);
                MethodDictionary.Register("Create Offset Plane", SPlaneOffset);

                //SCircleCreation
                MethodDictionary.ErrorStrSevenDblDel SCircleNume = TreeModel.ScriptCreateCircleNumerical;
                // TreeModel.ScriptIntersectCircle is registered as "Create Circle from
                // Intersection", while ScriptCreateCircleSlot is "Create Slot Arc Circles".
                MethodDictionary.ErrorStrStrDel SCircleCylinder = TreeModel.ScriptCreateCircleCylinder;
                MethodDictionary.ErrorStrStrDel SCircleSlotArc = TreeModel.ScriptCreateCircleSlot;
                MethodDictionary.ErrorStrStrStrDel SCircleAverage = TreeModel.ScriptCreateCircleAverage;
                MethodDictionary.ErrorStrStrStrDblDel SCircleOffset = TreeModel.ScriptCreateCircleOffset;
                MethodDictionary.ErrorStrStrStrDel SCircleProject = TreeModel.ScriptIntersectCircle;

                MethodDictionary.Register("Create Circle Numerically", SCircleNume);
                MethodDictionary.Register("Create Cylinder Endpoint Circles", SCircleCylinder);
                MethodDictionary.Register("Create Slot Arc Circles", SCircleSlotArc);
                MethodDictionary.Register("Create Average Circle", SCircleAverage);
                MethodDictionary.Register("Create Offset Circle", SCircleOffset);
                MethodDictionary.Register("Create Circle from Intersection", SCircleProject);

                // SphereCreation
                MethodDictionary.ErrorStrFourDblDel SSphereNume = TreeModel.ScriptCreateSphereNumerical;
                // ScriptCreateSpherePointRadius is registered as "Create Sphere From Point" and
                // ScriptProjectSpherePlane as "Project Sphere To Plane".
                MethodDictionary.ErrorStrStrDel SSphereCircle = TreeModel.ScriptCreateSphereCircle;
                MethodDictionary.ErrorStrStrDblDel SSpherePointRaidus = TreeModel.ScriptCreateSpherePointRadius;
                MethodDictionary.ErrorStrStrStrDel SSphereAverage = TreeModel.ScriptCreateSphereAverage;
                MethodDictionary.ErrorStrStrStrDblDel SSphereOffset = TreeModel.ScriptCreateSphereOffset;
                MethodDictionary.ErrorStrStrStrDel SSphereProject = TreeModel.ScriptProjectSpherePlane;

                MethodDictionary.Register("Create Sphere Numerically", SSphereNume);
                MethodDictionary.Register("Create Sphere From Circle", SSphereCircle);
                MethodDictionary.Register("Create Sphere From Point", SSpherePointRaidus);
                MethodDictionary.Register("Create Average Sphere", SSphereAverage);
                MethodDictionary.Register("Create Offset Sphere", SSphereOffset);
                MethodDictionary.Register("Project Sphere To Plane", SSphereProject);

                // SlotCreation
                MethodDictionary.ErrorStrElevenDblDel SSlotNume = TreeModel.ScriptCreateSlotNumerical;
                // The slot section has four creators and, unlike the sphere, cone and cylinder
                // sections, no projection command.
                MethodDictionary.ErrorStrStrStrDel SSlotCircle = TreeModel.ScriptCreateSlotCircles;
                MethodDictionary.ErrorStrStrStrDel SSlotAverage = TreeModel.ScriptCreateSlotAverage;
                MethodDictionary.ErrorStrStrStrDblDel SSlotOffset = TreeModel.ScriptCreateSlotOffset;

                MethodDictionary.Register("Create Slot Numerically", SSlotNume);
                MethodDictionary.Register("Create Slot From Circles", SSlotCircle);
                MethodDictionary.Register("Create Average Slot", SSlotAverage);
                MethodDictionary.Register("Create Offset Slot", SSlotOffset);


                //SConeCreation
                MethodDictionary.ErrorStrNineDblDel SConeNume = TreeModel.ScriptCreateConeNumerical;
                MethodDictionary.ErrorStrStrStrDel SConeCircle = TreeModel.ScriptCreateConeTwoCircle;
                // ScriptCreateConeLineSlope (ErrorStrStrDblDblDel) is "Create Cone From Line" and
                // ScriptCreateConeTwoCircle is "Create Cone From Circles".
                MethodDictionary.ErrorStrStrDblDblDel SConeLine = TreeModel.ScriptCreateConeLineSlope;
                MethodDictionary.ErrorStrStrStrDel SConeAverage = TreeModel.ScriptCreateConeAverage;
                MethodDictionary.ErrorStrStrStrDblDel SConeOffset = TreeModel.ScriptCreateConeOffset;
                MethodDictionary.ErrorStrStrStrDel SConeProject = TreeModel.ScriptProjectConePlane;

                MethodDictionary.Register("Create Cone Numerically", SConeNume);
                MethodDictionary.Register("Create Cone From Circles", SConeCircle);
                MethodDictionary.Register("Create Cone From Line", SConeLine);
                MethodDictionary.Register("Create Average Cone", SConeAverage);
                MethodDictionary.Register("Create Offset Cone", SConeOffset);
                MethodDictionary.Register("Project Cone To Plane", SConeProject);

                //SCylinderCreation
                MethodDictionary.ErrorStrEightDblDel SCylinderNume = TreeModel.ScriptCreateCylinderNumerical;
                MethodDictionary.ErrorStrStrStrDel SCylinderCircle = TreeModel.ScriptCreateCylinderTwoCircle;
                MethodDictionary.ErrorStrStrDblDel SCylinderLineRad = TreeModel.ScriptCreateCylinderLineRadius;
                // ScriptCreateCylinderPointAxis and ScriptCreateCylinderPointNormal share
                // ErrorStrStrStrDblDblDel. ScriptCreateCylinderLineRadius is "Create Cylinder From
                // Line".
                MethodDictionary.ErrorStrStrStrDblDblDel SCylinderAxis = TreeModel.ScriptCreateCylinderPointAxis;
                MethodDictionary.ErrorStrStrStrDblDblDel SCylinderPN = TreeModel.ScriptCreateCylinderPointNormal;
                MethodDictionary.ErrorStrStrStrDel SCylinderAverage = TreeModel.ScriptCreateCylinderAverage;
                MethodDictionary.ErrorStrStrStrDblDel SCylinderOffset = TreeModel.ScriptCreateCylinderOffset;
                MethodDictionary.ErrorStrStrStrDel SCylinderProject = TreeModel.ScriptProjectCylinderPlane;

                MethodDictionary.Register("Create Cylinder Numerically", SCylinderNume);
                MethodDictionary.Register("Create Cylinder From Circles", SCylinderCircle);
                MethodDictionary.Register("Create Cylinder From Line", SCylinderLineRad);
                MethodDictionary.Register("Create Cylinder From Point & Axis", SCylinderAxis);
                MethodDictionary.Register("Create Cylinder From Point & Normal", SCylinderPN);
                MethodDictionary.Register("Create Average Cylinder", SCylinderAverage);
                MethodDictionary.Register("Create Offset Cylinder", SCylinderOffset);
                MethodDictionary.Register("Project Cylinder To Plane", SCylinderProject);

                //SLineCreation
                MethodDictionary.ErrorStrSixDblDel SLineNume = TreeModel.ScriptCreateLineNumerical;
                // ScriptCreateLineTwoPoints is "Create Line From Points", ScriptIntersectLinePlane
                // is "Create Line From Plane Intersection" and ScriptProjectLinePlane is "Create
                // Projected Line".
                MethodDictionary.ErrorStrStrStrDel SLineP2P = TreeModel.ScriptCreateLineTwoPoints;
                MethodDictionary.ErrorStrStrDel SLineAxis = TreeModel.ScriptCreateLineAxis;
                MethodDictionary.ErrorStrStrDblDel SLineNorm = TreeModel.ScriptCreateLineNormal;
                MethodDictionary.ErrorStrStrStrDel SLineAverage = TreeModel.ScriptCreateLineAverage;
                MethodDictionary.ErrorStrStrStrDblDel SLineOffset = TreeModel.ScriptCreateLineOffset;
                MethodDictionary.ErrorStrStrStrDel SLineIntersect = TreeModel.ScriptIntersectLinePlane;
                MethodDictionary.ErrorStrStrStrDel SLineProject = TreeModel.ScriptProjectLinePlane;

                MethodDictionary.Register("Create Line Numerically", SLineNume);
                MethodDictionary.Register("Create Line From Points", SLineP2P);
                MethodDictionary.Register("Create Line From Axis", SLineAxis);
                MethodDictionary.Register("Create Line From Normal", SLineNorm);
                MethodDictionary.Register("Create Average Line", SLineAverage);
                MethodDictionary.Register("Create Offset Line", SLineOffset);
                MethodDictionary.Register("Create Line From Plane Intersection", SLineIntersect);
                MethodDictionary.Register("Create Projected Line", SLineProject);


                //MISC
                MethodDictionary.ErrorDel StartPolyworksDelegate = TreeModel.StartPolyWorksProcess;
                // TreeModel.StartPolyWorksProcess is registered as "Start PolyWorks".
                MethodDictionary.Register("Start PolyWorks", StartPolyworksDelegate);

                // Script flow control binds ScriptHandle methods. Each opening and closing keyword
                // ("Loop Start"/"Loop End", "If"/"End If", "Error Handle"/"End Error Handle",
                // "Foreach Loop"/"Foreach End", "Label"/"Go To Label") is its own command. This
                // method only binds the names and leaves any pairing to ScriptHandle.
                MethodDictionary.ErrorIntDel SleepFunctionDelegate = ScriptHandle.Sleep;
                MethodDictionary.ErrorDel PauseFunctionDelegate = ScriptHandle.Pause;
                MethodDictionary.ErrorStrDel CommentFunctionDelegate = ScriptHandle.Comment;
                MethodDictionary.ErrorIntBlDel LoopStartFunctionDelegate = ScriptHandle.LoopStart;
                MethodDictionary.ErrorDel LoopEndFunctionDelegate = ScriptHandle.LoopEnd;

                // The variable commands come from this class rather than ScriptHandle.
                // ScriptVariable (ErrorStrVarTypStrDel) is "Assign Variable", and
                // IncrementVariable and DecrementVariable are the increment and decrement
                // commands. Appending to a list variable goes to ScriptHandle.AppendVariableList.
                MethodDictionary.ErrorStrVarTypStrDel ScriptVariableDelegate = ScriptVariable;
                MethodDictionary.ErrorStrDel IncrementVariableFunctionDelegate = IncrementVariable;
                MethodDictionary.ErrorStrDel DecrementVariableFunctionDelegate = DecrementVariable;
                // If and Elif share ErrorStrConStrDel, while ErrorHandle has ErrorStrConErrorDel.
                // Else, EndIf and EndErrorHandle take nothing.
                MethodDictionary.ErrorStrConStrDel IfFunctionDelegate = ScriptHandle.If;
                MethodDictionary.ErrorStrConStrDel ElifFunctionDelegate = ScriptHandle.Elif;
                MethodDictionary.ErrorDel ElseFunctionDelegate = ScriptHandle.Else;
                MethodDictionary.ErrorDel EndIfFunctionDelegate = ScriptHandle.EndIf;
                MethodDictionary.ErrorStrConErrorDel ErrorHandleFunctionDelegate = ScriptHandle.ErrorHandle;
                MethodDictionary.ErrorDel EndErrorHandleFunctionDelegate = ScriptHandle.EndErrorHandle;
                // ScriptHandle.RunSubScript is registered as "Execute Script", not as "Run
                // Script"; "Run Script" calls this class's RunScript.
                MethodDictionary.ErrorStrDel ScriptRunScriptFunctionDelegate = ScriptHandle.RunSubScript;
                MethodDictionary.ErrorStrDel LabelFunctionDelegate = ScriptHandle.Label;
                MethodDictionary.ErrorStrDel GoToFunctionDelegate = ScriptHandle.GoTo;
                MethodDictionary.ErrorStrStrDel AppendVariableListDelegate = ScriptHandle.AppendVariableList;
                MethodDictionary.ErrorStrDel ForeachLoopDelegate = ScriptHandle.ForeachLoop;
                MethodDictionary.ErrorDel ForeachEndDelegate = ScriptHandle.ForeachEnd;
                // The script editor commands are this class's handlers: run, run one line, load
                // (ErrorStrDel), save, the script menu ("Script Menu" calls OfflineScript), stop,
                // and the script settings menu.
                MethodDictionary.ErrorDel RunScriptFuncDelegate = RunScript;
                MethodDictionary.ErrorDel RunOneLineFuncDelegate = RunOneLineScript;
                MethodDictionary.ErrorStrDel LoadScriptFunctionDelegate = LoadScript;
                MethodDictionary.ErrorDel SaveScriptFunctionDelegate = SaveScript;
                MethodDictionary.ErrorDel OfflineScriptFuncDelegate = OfflineScript;
                MethodDictionary.ErrorDel StopScriptFuncDelegate = StopScript;
                MethodDictionary.ErrorDel ScriptSettingsDelegate = ScriptSettingsCommandFunc;
                // ScriptHandle.RunExternalProcess (ErrorStrLstStrDel) is "Run External Process".
                MethodDictionary.ErrorStrLstStrDel RunExternalProcessDelegate = ScriptHandle.RunExternalProcess;

                MethodDictionary.Register("Sleep", SleepFunctionDelegate);
                MethodDictionary.Register("Pause", PauseFunctionDelegate);
                MethodDictionary.Register("Comment", CommentFunctionDelegate);
                MethodDictionary.Register("Loop Start", LoopStartFunctionDelegate);
                MethodDictionary.Register("Loop End", LoopEndFunctionDelegate);

                MethodDictionary.Register("Assign Variable", ScriptVariableDelegate);
                MethodDictionary.Register("Increment Variable", IncrementVariableFunctionDelegate);
                MethodDictionary.Register("Decrement Variable", DecrementVariableFunctionDelegate);
                MethodDictionary.Register("If", IfFunctionDelegate);
                MethodDictionary.Register("Elif", ElifFunctionDelegate);
                MethodDictionary.Register("Else", ElseFunctionDelegate);
                MethodDictionary.Register("End If", EndIfFunctionDelegate);
                MethodDictionary.Register("Error Handle", ErrorHandleFunctionDelegate);
                MethodDictionary.Register("End Error Handle", EndErrorHandleFunctionDelegate);
                MethodDictionary.Register("Execute Script", ScriptRunScriptFunctionDelegate);
                MethodDictionary.Register("Label", LabelFunctionDelegate);
                MethodDictionary.Register("Go To Label", GoToFunctionDelegate);
                MethodDictionary.Register("Append List Variable", AppendVariableListDelegate);
                MethodDictionary.Register("Foreach Loop", ForeachLoopDelegate);
                MethodDictionary.Register("Foreach End", ForeachEndDelegate);

                // The editor commands bind this class's handlers, not ScriptHandle's.
                MethodDictionary.Register("Run Script", RunScriptFuncDelegate);
                MethodDictionary.Register("Run One Line", RunOneLineFuncDelegate);
                MethodDictionary.Register("Load Script", LoadScriptFunctionDelegate);
                MethodDictionary.Register("Save Script", SaveScriptFunctionDelegate);
                MethodDictionary.Register("Script Menu", OfflineScriptFuncDelegate);
                MethodDictionary.Register("Stop Script", StopScriptFuncDelegate);
                MethodDictionary.Register("Script Settings Menu", ScriptSettingsDelegate);
                MethodDictionary.Register("Run External Process", RunExternalProcessDelegate);

                //Utility Tab
                MethodDictionary.ErrorDel ShowLoggerDelegate = ShowLog;
                // Most Utility tab handlers take nothing through ErrorDel. ErrorBlDel,
                // ErrorBlBlDel, ErrorLstStrDel, ErrorStrDel and TErrorDel appear only where a
                // handler is bound with that type.
                MethodDictionary.ErrorDel OpenLicenseInfoPageDelegate = OpenLicenseInfoPage;
                MethodDictionary.ErrorDel GPUInfoDelegate = GPUInfo;
                MethodDictionary.ErrorDel FitViewDelegate = FitView;
                // OpenMPSettings is "Open MeasurePro Settings Menu" and ProjectSettingsCommandFunc
                // is "Project Settings Menu".
                MethodDictionary.ErrorDel ProjectSettingsDelegate = OpenMPSettings;
                MethodDictionary.ErrorDel SettingsMenuCommandFuncDelegate = ProjectSettingsCommandFunc;
                MethodDictionary.ErrorDel SelectNoneDelegate = SelectNone;
                // PCSelectionCommandFunc (ErrorBlDel) is "Open Selection Menu".
                MethodDictionary.ErrorBlDel SelectionDelegate = PCSelectionCommandFunc;
                MethodDictionary.ErrorDel AlignPCCADNewFuncDelegate = AlignPCCADNew;
                MethodDictionary.ErrorDel AlignPCsMatrixFuncDelegate = AlignMatrix;
                MethodDictionary.ErrorDel FitPointCloudsFuncDelegate = FitPointClouds;
                // This binds the ErrorDel overload of AlignFeatures as "Align Features Menu". The
                // ErrorAlignFeatureDel overload is "Align via Features".
                MethodDictionary.ErrorDel CorrespondPointsFuncDelegate = AlignFeatures;
                // Alignment321Func and AlignPlaneLinePointFunc are ErrorBlDel and become "Align
                // 321 Menu" and "Align PLP Menu". These are separate from "Start 3-2-1 Mode" and
                // "Start PLP Mode".
                MethodDictionary.ErrorBlDel Alignment321FuncDelegate = Alignment321Func;
                MethodDictionary.ErrorBlDel AlignPlaneLinePointFuncDelegate = AlignPlaneLinePointFunc;
                MethodDictionary.ErrorDel CreateFrameFuncDel = ConstructFrameFunc;
                MethodDictionary.ErrorDel CreatFrameWithMatrixDelegate = ConstructFrameWithMatrixFunc;
                MethodDictionary.ErrorDel AlignDPDelegate = AlignDevicePostionUsingFeatureCommandFunc;
                MethodDictionary.ErrorDel EditReportControlTemplateDel = EditReportControlTemplate;
                MethodDictionary.ErrorDel EditDefaultReportDetailsDel = EditDefaultReportDetails;
                MethodDictionary.ErrorDel ReportStatAnalysisDel = OpenReportStatAnalysis;
                MethodDictionary.ErrorBlDel WireFrameEnableDisableDelegate = WireFrameEnableCommandFunc;
                // MoveCADEnableCommandFunc is the utility handler typed ErrorBlBlDel.
                // WireFrameEnableCommandFunc and CompactModeEnableDisableCommandFunc use
                // ErrorBlDel.
                MethodDictionary.ErrorBlBlDel MoveCADEnableDisableDelegate = MoveCADEnableCommandFunc;
                MethodDictionary.ErrorDel EditAnnotationTemplatesDelegate = EditAnnotationTemplatesCommandFunc;
                MethodDictionary.ErrorDel ShowHideGeoemtryControlDelegate = ShowHideGeometryControlsCommandFunc;
                // The two geometry-control display handlers use ErrorLstStrDel; the show/hide
                // handler above takes nothing.
                MethodDictionary.ErrorLstStrDel DisplayFeaturesInGeometryControlDelegate = DisplayFeaturesGeometryControlsCommandFunc;
                MethodDictionary.ErrorLstStrDel DisplayRelationshipsInGeometryControlDelegate = DisplayRelationshipsGeometryControlsCommandFunc;
                MethodDictionary.ErrorBlDel EnableDisableCompactModeDelegate = CompactModeEnableDisableCommandFunc;
                // These are the ErrorDel overloads of MeasureDistance and MeasureAngle, registered
                // as the "Menu" names in the toolbar group.
                MethodDictionary.ErrorDel MeasureDistanceDelegate = MeasureDistance;
                MethodDictionary.ErrorDel MeasureAngleDelegate = MeasureAngle;
                // Each tolerance calculation menu (circularity, cylindricity, flatness,
                // straightness, parallelism, perpendicularity, angularity and position) has its
                // own ErrorDel handler. CalculatePosition is registered as "Calculate True
                // Position Menu".
                MethodDictionary.ErrorDel CalculateCircularityDel = CalculateCircularity;
                MethodDictionary.ErrorDel CalculateCylindricityDel = CalculateCylindricity;
                MethodDictionary.ErrorDel CalculateFlatnessDel = CalculateFlatness;
                MethodDictionary.ErrorDel CalculateStraightnessDel = CalculateStraightness;
                MethodDictionary.ErrorDel CalculateParallelismDel = CalculateParallelism;
                MethodDictionary.ErrorDel CalculatePerpendicularityDel = CalculatePerpendicularity;
                MethodDictionary.ErrorDel CalculateAngularityDel = CalculateAngularity;
                MethodDictionary.ErrorDel CalculatePositionDel = CalculatePosition;
                // LDI360IFCCommandFunc is "LD IFC Calibration Menu",
                // LDGenerateContourScanPathFromCADFunc is "LD Contour Path from CAD Menu" and
                // ScaleBarTest is "Scale Bar Test Menu".
                MethodDictionary.ErrorStrDel LDIFCCommandShortcutDelegate = LDI360IFCCommandFunc;
                MethodDictionary.ErrorStrDel LDGenerateContourScanPathShortcutDelegate = LDGenerateContourScanPathFromCADFunc;
                MethodDictionary.ErrorDel LDScaleBarTestShortcutDelegate = ScaleBarTest;
                MethodDictionary.ErrorBlDel ExtractFeaturesFromPointcloudsDel = ExtractFeaturesFromPointcloudsCommandFunc;
                MethodDictionary.ErrorDel ConstructFeaturesDel = ConstructFeatureWindowOpenFunc;
                MethodDictionary.ErrorDel PickFeaturesDel = PickFeaturesFromCADCommandFunc;
                MethodDictionary.ErrorDel ProbeFeaturesDel = ProbeFeatureWindowOpenFunc;
                MethodDictionary.ErrorDel HoopsDebugInfoDel = HoopsDebugInfoCommand;
                // SwitchCartesianShpericalRTGrid (ErrorBlDel) is "Switch Cartesian/Spherical".
                MethodDictionary.ErrorBlDel SwitchCartesianSphericalRTGridDel = SwitchCartesianShpericalRTGrid;
                MethodDictionary.ErrorDel OpenAboutPageDel = OpenAboutPage;
                MethodDictionary.ErrorDel OpenShotcutsDel = OpenShotcutsWindow;
                MethodDictionary.ErrorDel OpenInformationDel = OpenInformationPage;
                MethodDictionary.ErrorDel FrameSizeIncreaseDel = FrameIncreaseSizeCommandFunc;
                MethodDictionary.ErrorDel FrameSizeDecreaseDel = FrameDecreaseSizeCommandFunc;
                MethodDictionary.ErrorDel ReleaseNotesDel = DisplayReleaseNotes;
                MethodDictionary.ErrorDel OpenUserManualDel = OpenUserManualCommandFunc;
                MethodDictionary.ErrorDel OpenThirdPartyDel = OpenThirdPartySoftwaresCommandFunc;
                // The visibility and colour toggles bound to shortcut functions use TErrorDel
                // instead of ErrorDel, and so does the annotation toggle a few lines below.
                MethodDictionary.TErrorDel TrueColorKeyToggleDel = ToggleTrueColorKeyBoardShortcutFunc;
                MethodDictionary.TErrorDel AnnFeatureToggleDel = ToggleVisibilityAutoCADFeaturesShortcutFunc;
                MethodDictionary.TErrorDel AnnSphereToggleDel = ToggleVisibilityAutoCADFeaturesSphereShortcutFunc;
                MethodDictionary.TErrorDel AnnCircleToggleDel = ToggleVisibilityAutoCADFeaturesCircleShortcutFunc;
                MethodDictionary.TErrorDel AnnCone = ToggleVisibilityAutoCADFeaturesConeShortcutFunc;
                MethodDictionary.TErrorDel AnnCylinderToggle = ToggleVisibilityAutoCADFeaturesCylinderShortcutFunc;
                MethodDictionary.ErrorDel ShowScanablePartOnCADDelegate = ShowScanablePartOnCADFunc;

                MethodDictionary.TErrorDel AnnotationToggleDel = ShowOrHideAnnotationShortcutFunc;

                // The settings and data handlers declared from here on are registered in the
                // Shortcut Category below, not in the Utility Tab registrations.
                MethodDictionary.ErrorDel OpenParameterDirectoryFuncDelegate = OpenParameterDirectoryCommandFunc;
                MethodDictionary.ErrorDel MuteSoundsFuncDelegate = MuteSoundsFunc;

                MethodDictionary.ErrorDel OpenPLCSettingsDelegate = OpenPLCSettings;
                MethodDictionary.ErrorDel OpenSPCSettingsDelegate = OpenSPCSettings;

                MethodDictionary.ErrorDel OpenLinearRailSettingsCommandFuncDelegate = OpenLinearRailSettings;
                MethodDictionary.ErrorDel LinearRailGetRTDataCommandFuncDelegate = LinearRailRTDataCommandFunc;

                MethodDictionary.ErrorDel OpenI360HeadSettingsCommandFuncDelegate = OpenI360HeadSettings;

                MethodDictionary.Register("Show Log", ShowLoggerDelegate);
                MethodDictionary.Register("Open License Menu", OpenLicenseInfoPageDelegate);
                MethodDictionary.Register("GPU Info", GPUInfoDelegate);
                // Only the first four utility names are registered in this short run; the settings
                // and alignment names follow.
                MethodDictionary.Register("Fit View", FitViewDelegate);
                
                // Two separate settings menus reach two handlers, OpenMPSettings and
                // ProjectSettingsCommandFunc.
                MethodDictionary.Register("Open MeasurePro Settings Menu", ProjectSettingsDelegate);
                MethodDictionary.Register("Project Settings Menu", SettingsMenuCommandFuncDelegate);
                MethodDictionary.Register("Select None", SelectNoneDelegate);
                MethodDictionary.Register("Open Selection Menu", SelectionDelegate);
                MethodDictionary.Register("Best Fit Alignment Menu", AlignPCCADNewFuncDelegate);
                MethodDictionary.Register("Matrix Alignment Menu", AlignPCsMatrixFuncDelegate);
                MethodDictionary.Register("Best Fit Points Menu", FitPointCloudsFuncDelegate);
                MethodDictionary.Register("Align Features Menu", CorrespondPointsFuncDelegate);
                MethodDictionary.Register("Align 321 Menu", Alignment321FuncDelegate);
                MethodDictionary.Register("Align PLP Menu", AlignPlaneLinePointFuncDelegate);
                MethodDictionary.Register("Construct Frame Mode", CreateFrameFuncDel);
                MethodDictionary.Register("Construct Frame With Matrix", CreatFrameWithMatrixDelegate);
                MethodDictionary.Register("Align Device Position Using Features", AlignDPDelegate);
                
                MethodDictionary.Register("Edit Report Controls", EditReportControlTemplateDel);
                MethodDictionary.Register("Edit Default Report Details", EditDefaultReportDetailsDel);
                MethodDictionary.Register("Report Stat Analysis Menu", ReportStatAnalysisDel);
                MethodDictionary.Register("Enable Wire Frame", WireFrameEnableDisableDelegate);
                MethodDictionary.Register("Move CAD", MoveCADEnableDisableDelegate);
                MethodDictionary.Register("Edit Annotation Templates", EditAnnotationTemplatesDelegate);
                MethodDictionary.Register("Show Hide Geometry Controls", ShowHideGeoemtryControlDelegate);
                MethodDictionary.Register("Display Features In Geometry Controls", DisplayFeaturesInGeometryControlDelegate);
                MethodDictionary.Register("Display Relationships In Geometry Controls", DisplayRelationshipsInGeometryControlDelegate);
                MethodDictionary.Register("Enable Compact Mode", EnableDisableCompactModeDelegate);
                
                //toolbar
                MethodDictionary.Register("Measure Distance Menu", MeasureDistanceDelegate);
                // The toolbar names all end in "Menu" and bind the ErrorDel handlers declared
                // above.
                MethodDictionary.Register("Measure Angle Menu", MeasureAngleDelegate);
                MethodDictionary.Register("Calculate Circularity Menu", CalculateCircularityDel);
                MethodDictionary.Register("Calculate Cylindricity Menu", CalculateCylindricityDel);
                MethodDictionary.Register("Calculate Flatness Menu", CalculateFlatnessDel);
                MethodDictionary.Register("Calculate Straightness Menu", CalculateStraightnessDel);
                MethodDictionary.Register("Calculate Parallelism Menu", CalculateParallelismDel);
                MethodDictionary.Register("Calculate Perpendicularity Menu", CalculatePerpendicularityDel);
                MethodDictionary.Register("Calculate Angularity Menu", CalculateAngularityDel);
                // CalculatePositionDel is registered as "Calculate True Position Menu", not under
                // a position name.
                MethodDictionary.Register("Calculate True Position Menu", CalculatePositionDel);

                MethodDictionary.Register("LD IFC Calibration Menu", LDIFCCommandShortcutDelegate);
                MethodDictionary.Register("LD Contour Path from CAD Menu", LDGenerateContourScanPathShortcutDelegate);
                MethodDictionary.Register("Scale Bar Test Menu", LDScaleBarTestShortcutDelegate);

                MethodDictionary.Register("Extract Features Menu", ExtractFeaturesFromPointcloudsDel);
                MethodDictionary.Register("Construct Features Menu", ConstructFeaturesDel);
                MethodDictionary.Register("Pick Features Menu", PickFeaturesDel);
                MethodDictionary.Register("Probe Features Menu", ProbeFeaturesDel);
                MethodDictionary.Register("Hoops Debug Info", HoopsDebugInfoDel);
                MethodDictionary.Register("Switch Cartesian/Spherical", SwitchCartesianSphericalRTGridDel);
                MethodDictionary.Register("Open About Page", OpenAboutPageDel);
                MethodDictionary.Register("Shortcuts Menu", OpenShotcutsDel);
                MethodDictionary.Register("Information Menu", OpenInformationDel);
                MethodDictionary.Register("Increase Frame Size", FrameSizeIncreaseDel);
                MethodDictionary.Register("Decrease Frame Size", FrameSizeDecreaseDel);
                MethodDictionary.Register("Display Release Notes", ReleaseNotesDel);

                MethodDictionary.Register("Open User Manual", OpenUserManualDel);
                // The shortcut toggles registered next are the TErrorDel delegates.
                MethodDictionary.Register("Open Thirdparty Software", OpenThirdPartyDel);
                MethodDictionary.Register("True Color Toggle Shortcut", TrueColorKeyToggleDel);
                MethodDictionary.Register("Toggle CAD Feature Visibility", AnnFeatureToggleDel);
                MethodDictionary.Register("Toggle CAD Sphere Feature Visibility", AnnSphereToggleDel);
                MethodDictionary.Register("Toggle CAD Circle Feature Visibility", AnnCircleToggleDel);
                MethodDictionary.Register("Toggle CAD Cone Feature Visibility", AnnCone);
                MethodDictionary.Register("Toggle CAD Cylinder Feature Visibility", AnnCylinderToggle);
                MethodDictionary.Register("Show Scannable Part On CAD", ShowScanablePartOnCADDelegate);
                MethodDictionary.Register("Toggle Annotation Shortcut", AnnotationToggleDel);


                //Shortcut Category
                MethodDictionary.ErrorDel ClearRecentFilesListDelegate = RecentFilesListClearAllFunc;
                // GenerateSupportFileAndOpenDirectoryFunc (ErrorBlBlDel) is "Generate Support
                // File" and LoadRecentFilesCommandFunc (ErrorIntDel) is "Load Recent Files".
                MethodDictionary.ErrorBlBlDel GenerateSupportFileAndOpenDirectoryFuncDelegate = GenerateSupportFileAndOpenDirectoryFunc;
                MethodDictionary.ErrorDel RecoverCorruptedProjectFileFuncDelegate = RecoverCorruptedProjectFunc;
                MethodDictionary.ErrorIntDel LoadRecentFilesDelegate2 = LoadRecentFilesCommandFunc;

                MethodDictionary.Register("Clear Recent Files", ClearRecentFilesListDelegate);
                MethodDictionary.Register("Generate Support File", GenerateSupportFileAndOpenDirectoryFuncDelegate);
                // Callers must send this key exactly as written here, spelling included.
                MethodDictionary.Register("Recover Corruped File", RecoverCorruptedProjectFileFuncDelegate);
                MethodDictionary.Register("Load Recent Files", LoadRecentFilesDelegate2);
                MethodDictionary.Register("Open Parameter Directory", OpenParameterDirectoryFuncDelegate);
                MethodDictionary.Register("Mute Sounds", MuteSoundsFuncDelegate);
                // The PLC, SPC, linear rail and i360 settings and data commands declared in the
                // Utility Tab section are registered here.
                MethodDictionary.Register("PLC Settings Menu", OpenPLCSettingsDelegate);
                MethodDictionary.Register("SPC Settings Menu", OpenSPCSettingsDelegate);

                MethodDictionary.Register("LR Settings Menu", OpenLinearRailSettingsCommandFuncDelegate);
                // LinearRailRTDataCommandFunc is "LR RT Data".
                MethodDictionary.Register("LR RT Data", LinearRailGetRTDataCommandFuncDelegate);

                MethodDictionary.Register("i360 Head Settings Menu", OpenI360HeadSettingsCommandFuncDelegate);

                //ModelTree Category
                MethodDictionary.ErrorStrNodeDel AutoFitDelegate = TreeModel.FitViewASegment;
                // Model tree handlers mostly come from TreeModel. The exceptions are
                // ExportItemsFunc ("Export Data"), the three NewDP... handlers, and
                // VisualizeUtilities.ExportSegmentToAFile ("Export Segment").
                MethodDictionary.ErrorExportDataDel ExportPointCloudsOrFeaturesDelegate = ExportItemsFunc;
                MethodDictionary.ErrorStrBlDel ShowOrHideNormalsDelegate = TreeModel.ShowHideNormals;
                MethodDictionary.ErrorStrDel ChangePointCloudColorDelegate = TreeModel.ChangePointCloudsColor;
                MethodDictionary.ErrorStrDel VoxelDownSampleDelegate = TreeModel.VoxelDownsample;
                MethodDictionary.ErrorStrStrDel CreateTriangleMeshDelegate = TreeModel.CreateTriangleMeshing;
                MethodDictionary.ErrorStrStrDel RemovePointCloudOutliersToolbarDelegate = TreeModel.RemovePointCloudOutlier;
                MethodDictionary.ErrorStrStrDel PointCloudDetailsAndFilteringDelegate = TreeModel.OpenPointCloudDetailsAndFilteringDialog;
                MethodDictionary.ErrorStrNomDel SetPointCloudAsNominalDel = TreeModel.SetPointCloudAsNominal;
                MethodDictionary.ErrorStrBlBlDel CalculateMeshabilityDel = TreeModel.CalculateMesh;
                MethodDictionary.ErrorStrHoopsDel ExportHoopSegmentDelegate = VisualizeUtilities.ExportSegmentToAFile;

                MethodDictionary.ErrorLstStrDel DeleteCoordinateframesDelegate = TreeModel.DeleteCoordinateFramesAndNodes;
                MethodDictionary.ErrorBlLstStrDel ShowHideCoordinateframesDelegate = TreeModel.ShowOrHideCoordinateFrames;
                // TreeModel.ConstructFrameWithMatrix is "Construct Matrix Menu", while this
                // class's ConstructFrameWithMatrixFunc is "Construct Frame With Matrix".
                MethodDictionary.ErrorDel ConstructMatrixDelegate = TreeModel.ConstructFrameWithMatrix;
                MethodDictionary.ErrorStrDel DisplayCoordinateFrameDetailsDelegate = TreeModel.DisplayCoordinateFrameDetails;
                MethodDictionary.ErrorStrStrDel RenameCoordinateFrameDelegate = TreeModel.RenameCoordinateFrame;
                MethodDictionary.ErrorStrDel EditCoordinateFrameDelegate = TreeModel.EditCoordinateFrameDialog;
                MethodDictionary.ErrorLstStrBlDel AddCoordinateFrameToReportDelegate = TreeModel.AddCoordinateFramesToReport;
                MethodDictionary.ErrorBlLstStrDel ShowOrHideFeaturesDelegate = TreeModel.ShowOrHideFeatures;
                MethodDictionary.ErrorLstStrDel CreatePointcloudFromPointDelegate = TreeModel.CreatePCFromPoints;
                MethodDictionary.ErrorStrStrDel DisplayPointFeaturesDetailsDelegate = TreeModel.DisplayPointFeaturesDetails;
                // GroupNominalAndMeasuredBackendData (ErrorStrStrDel) and
                // UnGroupNominalAndMeasuredBackendData (ErrorStrLstStrDel) do not share a type, so
                // grouping and ungrouping take different arguments.
                MethodDictionary.ErrorStrStrDel GroupNominalAndMeasuredDelegate = TreeModel.GroupNominalAndMeasuredBackendData;
                MethodDictionary.ErrorStrLstStrDel UnGroupNominalAndMeasuredDelegate = TreeModel.UnGroupNominalAndMeasuredBackendData;
                MethodDictionary.ErrorStrDel SetDatumDelegate = TreeModel.SetDatum;
                MethodDictionary.ErrorStrDel RemoveDatumDelegate = TreeModel.RemoveDatum;
                // TreeModel.AutoPointExtraction is "Auto Point Extraction".
                MethodDictionary.ErrorStrDel AutoPointExtractionFromToolBarDelegate = TreeModel.AutoPointExtraction;
                MethodDictionary.ErrorStrStrDel DisplayPointPropertiesDelegate = TreeModel.DisplayPointProperties;
                MethodDictionary.ErrorStrDel FeatureAnnotationsDelegate = TreeModel.EditFeatureAnnotationProperties;
                MethodDictionary.ErrorLstStrBlDel ShowOrHideFeatureAnnotationDelegate = TreeModel.ShowOrHideFeatureAnnotation;
                MethodDictionary.ErrorStrStrDel DisplayFeaturesDetailsDelegate =TreeModel.DisplayFeaturesDetails;

                // SetFeatureInternalExternal uses ErrorStrOrienDel.
                MethodDictionary.ErrorStrOrienDel FeatureInternalExternalDelegate = TreeModel.SetFeatureInternalExternal;
                MethodDictionary.ErrorStrDel SetDiameterToleranceDelegate = TreeModel.SetDiameterTolerance;
                MethodDictionary.ErrorStrStrDel DisplayFeaturePropertiesDelegate = TreeModel.DisplayFeatureProperties;
                MethodDictionary.ErrorLstStrDel ExportFeatureAsCADHSFFileDelegate = TreeModel.ExportFeatureAsCADHSFFile;
                // TreeModel.SubSamplePlaneFeature is typed TErrorStrDel and registered as
                // "Subsample Plane".
                MethodDictionary.TErrorStrDel SubSamplePlaneDelegate = TreeModel.SubSamplePlaneFeature;

                // GroupNominalAndMeasured is "Group Nominal and Multiple Measured", while the
                // backend variant declared above is "Group Nominal and Measured".
                MethodDictionary.ErrorStrLstStrDel GroupNominalAndMultipleMeasuredDelegate = TreeModel.GroupNominalAndMeasured;
                MethodDictionary.ErrorLstStrBlDel DeleteCADDelegate = TreeModel.DeleteAllCADAndNodes;
                MethodDictionary.ErrorBlLstStrDel ShowOrHideCADDelegate = TreeModel.ShowOrHideCAD;
                MethodDictionary.ErrorStrStrDel RenameCADDelegate = TreeModel.RenameCAD;
                MethodDictionary.ErrorLstStrDel MergeCADDelegate = TreeModel.MergeCADsToSingleCAD;

                MethodDictionary.ErrorLstStrBlDel DeletePathsDelegate = TreeModel.DeleteAllPathsAndNodes;
                MethodDictionary.ErrorBlLstStrDel ShowOrHidePathDelegate = TreeModel.ShowOrHidePath;
                MethodDictionary.ErrorStrStrDel RenamePathDelegate = TreeModel.RenamePath;
                MethodDictionary.ErrorStrStrDel PathDetailsDelegate = TreeModel.OpenPathDetailDialog;

                // Mesh deletion and mesh visibility both use ErrorLstStrBlDel. The CAD, path and
                // instrument visibility toggles use ErrorBlLstStrDel instead.
                MethodDictionary.ErrorLstStrBlDel DeleteAllMeshDelegate = TreeModel.DeleteAllMeshDataAndNodes;
                MethodDictionary.ErrorLstStrBlDel ShowOrHideMeshDataDelegate = TreeModel.ShowOrHideMeshData;
                MethodDictionary.ErrorStrStrDel RenameMeshDataDelegate = TreeModel.RenameMeshData;
                MethodDictionary.ErrorStrDel ChangeMeshColorDelegate = TreeModel.ChangeMeshDataColor;
                // MeshSamplePoints (ErrorStrIntDel) is "Sample Mesh Points", and ExportMesh has
                // its own ErrorExportMeshDel.
                MethodDictionary.ErrorStrIntDel SamplePointsDelegate = TreeModel.MeshSamplePoints;
                MethodDictionary.ErrorStrStrDel OpenMeshDetailsDelegate = TreeModel.OpenMeshDetailsDialog;
                MethodDictionary.ErrorExportMeshDel ExportMeshDelegate = TreeModel.ExportMesh;

                MethodDictionary.ErrorLstStrBlDel DeleteInstrumentDelegate = TreeModel.DeleteAllInstrumentsAndNode;
                MethodDictionary.ErrorBlLstStrDel ShowOrHideInstrumentDelegate = TreeModel.ShowOrHideInstrument;
                // TreeModel.DisplayInstrumentDetails is bound twice with the same ErrorStrDel
                // type, here and in the supporting instrument block. "Instrument Details Menu" and
                // "Supporting Instrument Details Menu" therefore call the same method.
                MethodDictionary.ErrorStrDel DisplayInstrumentDetailsDelegate = TreeModel.DisplayInstrumentDetails;
                // ShowOrHideInstrumentRange is typed ErrorBlStrDel and registered as "Toggle
                // Instrument Range".
                MethodDictionary.ErrorBlStrDel ShowOrHideInstrumentRangeDelegate = TreeModel.ShowOrHideInstrumentRange;
                MethodDictionary.ErrorStrStrDel RenameInstrumentDelegate = TreeModel.RenameInstrument;

                MethodDictionary.ErrorLstStrDel DeleteReportsDelegate = TreeModel.DeleteReportAndNodes;
                MethodDictionary.ErrorStrDel ReportDetailsDelegate = TreeModel.EditReportDetails;
                MethodDictionary.ErrorLstStrStrBlDel MergeReportsDelegate = TreeModel.MergeReports;
                MethodDictionary.ErrorStrDel SetReportAsActiveDelegate = TreeModel.SetActiveReport;
                MethodDictionary.ErrorStrStrDel RenameReportDelegate = TreeModel.RenameReport;

                MethodDictionary.ErrorLstStrBlDel DeleteRelationshipDelegate = TreeModel.DeleteRelationshipAndNode;
                MethodDictionary.ErrorBlLstStrDel ShowOrHIdeRelationshipsDelegate = TreeModel.ShowOrHideRelationshipDetails;
                // TreeModel.ExportData is registered as "Export Relationships". "Export Data"
                // itself calls this class's ExportItemsFunc.
                MethodDictionary.ErrorLstStrStrDel ExportRelationshipsDelegate = TreeModel.ExportData;
                MethodDictionary.ErrorStrStrDel RenameRelationshipDelegate = TreeModel.RenameRelationship;
                MethodDictionary.ErrorStrDel RelationshipDetailsDelegate = TreeModel.DisplayRelationshipDetails;
                MethodDictionary.ErrorLstStrBlDel ShowOrHIdeRelationshipAnnotationsDelegate = TreeModel.ShowOrHideRelationshipAnnotation;

                MethodDictionary.ErrorStrLstStrDel DeleteDevicePositionFramesDelegate = TreeModel.DeleteDevicePositionFrames;
                MethodDictionary.ErrorBlLstStrDel ShowOrHideDevicePositionFramesDelegate = TreeModel.ShowOrHidesDevicePositionFrames;
                MethodDictionary.ErrorStrDel DevicePositionFrameDetailsDelegate = TreeModel.DisplayAlignmentFrameDetails;
                MethodDictionary.ErrorStrStrBlDel MakeFrameDelegate2 = TreeModel.AddFrameToDevicePosition;
                // TreeModel.AddDevicePosition has ErrorRStrStrDel and is registered as "Add Device
                // Position".
                MethodDictionary.ErrorRStrStrDel AddDevicePositionDelegate = TreeModel.AddDevicePosition;
                MethodDictionary.ErrorStrStrDel RenameDevicePositionFrameDelegate = TreeModel.RenameDevicePositionFrames;
                MethodDictionary.ErrorStrLstStrBlDel AddFrameToReportDelegate = TreeModel.AddAlignmentFrameDetailsToReport;

                MethodDictionary.ErrorLstStrDel DeleteCADContourPathDelegate = TreeModel.DeleteCADContourPathDetailsAndNode;
                // HighlightCADContourPathGenerationDetails is "Highlight CAD Contour".
                MethodDictionary.ErrorStrStrBlDel HighlightActiveCADContourDelegate = TreeModel.HighlightCADContourPathGenerationDetails;

                MethodDictionary.ErrorLstStrBlDel DeleteColormapDelegate = TreeModel.DeleteColorMapsAndNode;
                // ShowOrHidesColorMap is typed TErrorBlLstStrDel and registered as "Toggle
                // Colormap Visibility".
                MethodDictionary.TErrorBlLstStrDel EnableDisableColorMapDelegate = TreeModel.ShowOrHidesColorMap;
                MethodDictionary.ErrorStrStrDel OpenColorMapDetailsDelegate = TreeModel.OpenColorMapDetailsAndFilteringDialog;
                MethodDictionary.ErrorStrStrDel RenameColorMapDelegate = TreeModel.RenameColorMap;

                // ShowReportDialog is "Open Report Dialog". The Data Handle section's "Close All
                // Open Report Dialog" uses a different TreeModel method.
                MethodDictionary.ErrorStrDel OpenReportDialogDelegate = TreeModel.ShowReportDialog;
                MethodDictionary.ErrorStrDel SetActiveInstrumentDelegate = TreeModel.SetInstrumentActive;
                MethodDictionary.ErrorLstStrBlDel DeleteSuppDeviceDelegate = TreeModel.DeleteAllSupportingInstrumentsAndNode;
                MethodDictionary.ErrorBlLstStrDel ShowOrHideSuppDeviceDelegate = TreeModel.ShowOrHideSupportingInstrument;
                MethodDictionary.ErrorStrDel DisplaySuppInstrumentDetailsDelegate = TreeModel.DisplayInstrumentDetails;

                MethodDictionary.ErrorDel GetSelectedPointsDelegate = TreeModel.GetSelectedPoints;
                MethodDictionary.ErrorStrStrDel DuplicateFeatureDelegate = TreeModel.CreateDuplicateFeature;

                // NewDPFeature, NewDPPoint and NewDPPointcloud share ErrorLstStrStrDel and are the
                // three "Assign ... New Device Position" commands.
                MethodDictionary.ErrorLstStrStrDel DpNewFeatureDelegate = NewDPFeature;
                MethodDictionary.ErrorLstStrStrDel DpNewPointDelegate = NewDPPoint;
                MethodDictionary.ErrorLstStrStrDel DpNewPointCloudDelegate = NewDPPointcloud;
                
                // FitViewASegment (ErrorStrNodeDel) is "Fit View Of Segment", separate from the
                // utility "Fit View".
                MethodDictionary.Register("Fit View Of Segment", AutoFitDelegate);
                MethodDictionary.Register("Export Data", ExportPointCloudsOrFeaturesDelegate);
                // Recorded by the Add Script Item dialog ("Export Features").
                MethodDictionary.ErrorDel ExportAllFeaturesDelegate = TreeModel.ExportAllFeaturesFromScript;
                MethodDictionary.Register("Export All Features", ExportAllFeaturesDelegate);
                MethodDictionary.Register("Show or Hide Normals", ShowOrHideNormalsDelegate);
                MethodDictionary.Register("Change Pointcloud Color", ChangePointCloudColorDelegate);
                MethodDictionary.Register("Voxel Downsample", VoxelDownSampleDelegate);
                MethodDictionary.Register("Create Triangle Mesh", CreateTriangleMeshDelegate);
                MethodDictionary.Register("Remove Outlier Menu", RemovePointCloudOutliersToolbarDelegate);
                MethodDictionary.Register("PC Details and Filtering Menu", PointCloudDetailsAndFilteringDelegate);
                MethodDictionary.Register("Set Pointcloud Nominal/Measured", SetPointCloudAsNominalDel);
                MethodDictionary.Register("Calculate Mesh", CalculateMeshabilityDel);
                MethodDictionary.Register("Export Segment", ExportHoopSegmentDelegate);

                // Coordinate frame commands bind the TreeModel delegates declared above.
                MethodDictionary.Register("Delete Coordinate Frames", DeleteCoordinateframesDelegate);
                MethodDictionary.Register("Toggle Coordinate Frame Visibility", ShowHideCoordinateframesDelegate);
                MethodDictionary.Register("Construct Matrix Menu", ConstructMatrixDelegate);
                MethodDictionary.Register("Coordinate Frame Details Menu", DisplayCoordinateFrameDetailsDelegate);
                MethodDictionary.Register("Rename Coordinate Frame", RenameCoordinateFrameDelegate);
                MethodDictionary.Register("Edit Coordinate Frame Menu", EditCoordinateFrameDelegate);
                MethodDictionary.Register("Add Coordinate Frame to Report", AddCoordinateFrameToReportDelegate);
                MethodDictionary.Register("Toggle Feature Visibility", ShowOrHideFeaturesDelegate);
                MethodDictionary.Register("Create Pointcloud From Points", CreatePointcloudFromPointDelegate);
                MethodDictionary.Register("Point Details Menu", DisplayPointFeaturesDetailsDelegate);

                MethodDictionary.Register("Group Nominal and Measured", GroupNominalAndMeasuredDelegate);
                MethodDictionary.Register("Group Nominal and Multiple Measured", GroupNominalAndMultipleMeasuredDelegate);

                MethodDictionary.Register("Ungroup Nominal and Measured", UnGroupNominalAndMeasuredDelegate);
                MethodDictionary.Register("Set Datum Menu", SetDatumDelegate);
                MethodDictionary.Register("Remove Datum", RemoveDatumDelegate);
                MethodDictionary.Register("Auto Point Extraction", AutoPointExtractionFromToolBarDelegate);
                MethodDictionary.Register("Point Property Menu", DisplayPointPropertiesDelegate);
                MethodDictionary.Register("Feature Annotations Menu", FeatureAnnotationsDelegate);
                MethodDictionary.Register("Toggle Annotation Visibility", ShowOrHideFeatureAnnotationDelegate);
                MethodDictionary.Register("Feature Details Menu", DisplayFeaturesDetailsDelegate);
                MethodDictionary.Register("Set Feature Internal/External", FeatureInternalExternalDelegate);
                MethodDictionary.Register("Set Diameter Tolerance Menu", SetDiameterToleranceDelegate);
                MethodDictionary.Register("Feature Properties Menu", DisplayFeaturePropertiesDelegate);
                MethodDictionary.Register("Export Feature As CADHSF File", ExportFeatureAsCADHSFFileDelegate);
                // The plane subsampling delegate is the TErrorStrDel one.
                MethodDictionary.Register("Subsample Plane", SubSamplePlaneDelegate);
                MethodDictionary.Register("Delete CAD", DeleteCADDelegate);
                MethodDictionary.Register("Toggle CAD Visibility", ShowOrHideCADDelegate);
                MethodDictionary.Register("Rename CAD", RenameCADDelegate);
                MethodDictionary.Register("Merge CAD Models", MergeCADDelegate);

                MethodDictionary.Register("Delete Paths", DeletePathsDelegate);
                MethodDictionary.Register("Toggle Path Visibility", ShowOrHidePathDelegate);
                MethodDictionary.Register("Rename Path", RenamePathDelegate);
                MethodDictionary.Register("Path Details Menu", PathDetailsDelegate);

                MethodDictionary.Register("Delete Mesh", DeleteAllMeshDelegate);
                MethodDictionary.Register("Toggle Mesh Visibility", ShowOrHideMeshDataDelegate);
                MethodDictionary.Register("Rename Mesh", RenameMeshDataDelegate);
                MethodDictionary.Register("Change Mesh Color Menu", ChangeMeshColorDelegate);
                MethodDictionary.Register("Sample Mesh Points", SamplePointsDelegate);
                MethodDictionary.Register("Mesh Details Menu", OpenMeshDetailsDelegate);
                // Registers the ErrorExportMeshDel handler.
                MethodDictionary.Register("Export Mesh", ExportMeshDelegate);

                MethodDictionary.Register("Delete Instrument", DeleteInstrumentDelegate);
                MethodDictionary.Register("Toggle Instrument Visibility", ShowOrHideInstrumentDelegate);
                MethodDictionary.Register("Instrument Details Menu", DisplayInstrumentDetailsDelegate);
                MethodDictionary.Register("Toggle Instrument Range", ShowOrHideInstrumentRangeDelegate);
                MethodDictionary.Register("Rename Instrument", RenameInstrumentDelegate);

                MethodDictionary.Register("Delete Report", DeleteReportsDelegate);
                MethodDictionary.Register("Report Details Menu", ReportDetailsDelegate);
                MethodDictionary.Register("Merge Reports", MergeReportsDelegate);
                MethodDictionary.Register("Set Report Active", SetReportAsActiveDelegate);
                // The report commands map one to one to their TreeModel delegates.
                MethodDictionary.Register("Rename Report", RenameReportDelegate);

                MethodDictionary.Register("Delete Relationship", DeleteRelationshipDelegate);
                MethodDictionary.Register("Toggle Relationship Visibility", ShowOrHIdeRelationshipsDelegate);
                MethodDictionary.Register("Export Relationships", ExportRelationshipsDelegate);
                MethodDictionary.Register("Rename Relationship", RenameRelationshipDelegate);
                MethodDictionary.Register("Relationship Details Menu", RelationshipDetailsDelegate);
                MethodDictionary.Register("Toggle Relationship Annotations", ShowOrHIdeRelationshipAnnotationsDelegate);

                MethodDictionary.Register("Delete Device Position Frames", DeleteDevicePositionFramesDelegate);
                MethodDictionary.Register("Toggle Frame Visibility", ShowOrHideDevicePositionFramesDelegate);
                MethodDictionary.Register("Frame Details Menu", DevicePositionFrameDetailsDelegate);
                MethodDictionary.Register("Add Frame Menu", MakeFrameDelegate2);
                MethodDictionary.Register("Add Device Position", AddDevicePositionDelegate);
                MethodDictionary.Register("Rename Frame", RenameDevicePositionFrameDelegate);
                // AddAlignmentFrameDetailsToReport is "Add Frames to Report". "Add Coordinate
                // Frame to Report" uses AddCoordinateFramesToReport.
                MethodDictionary.Register("Add Frames to Report", AddFrameToReportDelegate);

                MethodDictionary.Register("Delete CAD Contour Path", DeleteCADContourPathDelegate);
                MethodDictionary.Register("Highlight CAD Contour", HighlightActiveCADContourDelegate);

                MethodDictionary.Register("Delete Colormap", DeleteColormapDelegate);
                MethodDictionary.Register("Toggle Colormap Visibility", EnableDisableColorMapDelegate);
                MethodDictionary.Register("Colormap Details Menu", OpenColorMapDetailsDelegate);
                MethodDictionary.Register("Rename Colormap", RenameColorMapDelegate);
                // "Open Report Dialog" sits among the colormap registrations but binds
                // ShowReportDialog.
                MethodDictionary.Register("Open Report Dialog", OpenReportDialogDelegate);

                MethodDictionary.Register("Set Instrument Active", SetActiveInstrumentDelegate);
                MethodDictionary.Register("Delete Supporting Instrument", DeleteSuppDeviceDelegate);
                MethodDictionary.Register("Toggle Supporting Instrument Visibility", ShowOrHideSuppDeviceDelegate);
                MethodDictionary.Register("Supporting Instrument Details Menu", DisplaySuppInstrumentDetailsDelegate);
                
                MethodDictionary.Register("Get Selected Points", GetSelectedPointsDelegate);
                MethodDictionary.Register("Duplicate Feature", DuplicateFeatureDelegate);
                MethodDictionary.Register("Assign Feature New Device Position", DpNewFeatureDelegate);
                MethodDictionary.Register("Assign Point New Device Position", DpNewPointDelegate);
                // The three device-position reassignment commands bind this class's NewDP...
                // handlers.
                MethodDictionary.Register("Assign Pointcloud New Device Position", DpNewPointCloudDelegate);

                //Batch Category
                MethodDictionary.Register("Batch Single Point Measurement", TreeModelBatchSinglePointMeasureMentLRDelegate);
                // Registers the batch delegates declared in the Single Point section near the top
                // of the method.
                MethodDictionary.Register("LD Batch Single Point Measurement", TreeModelBatchSinglePointMeasureMentLDDelegate);
                MethodDictionary.Register("LT Batch Single Point Measurement", TreeModelBatchSinglePointMeasureMentLTDelegate);

                //Supporting Device Parse Test

                MethodDictionary.ErrorStrStrDel LinkCADToDeviceDelegate = TreeModel.LinkCADToAnInstrument;

                // TreeModel.LinkCADToAnInstrument is "Link CAD To Supporting Instrument".
                MethodDictionary.Register("Link CAD To Supporting Instrument", LinkCADToDeviceDelegate);

                MethodDictionary.ErrorStrDblDblDblDblDel AddToolBallCadDelegate = TreeModel.AddMPToolBallCad;

                // AddMPToolBallCad (ErrorStrDblDblDblDblDel) is "Add Tool Ball CAD".
                MethodDictionary.Register("Add Tool Ball CAD", AddToolBallCadDelegate);

                MethodDictionary.ErrorStrStrSuppDeviceDel LinkInstrumentToSuppDelegate = TreeModel.LinkInstrumentToAnSupportingInstrument;

                // LinkInstrumentToAnSupportingInstrument (ErrorStrStrSuppDeviceDel) is the last
                // registration. Reaching it means no exception occurred anywhere above.
                MethodDictionary.Register("Link Instrument Onto Supporting Instrument", LinkInstrumentToSuppDelegate);

            } catch (Exception ex) {
                // The message and the stack trace go to the logger as two separate error entries.
                // The exception is not rethrown, so the caller continues with only the names
                // registered before the failing line.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // Nothing here undoes earlier Register calls.
                return;
            }
        }

        /// <summary>
        /// "LT Reset Teach": ends the part being taught in tracker teach mode. The part number goes
        /// back to "None", which the RapidScan reconstruction reads as "no part loaded", so the next
        /// tracker measurement in teach mode needs the part number again; the step count of the
        /// part starts over. The flag is what the senders pass (false from the ribbon); the reset
        /// is the same for both values.
        /// </summary>
        private MPError.ErrorCode LaserTrackerResetTeach(bool tube)
        {
            // Any exception from finding the tracker or setting its properties is caught and
            // turned into MP_TASK_FAILED instead of reaching the command caller.
            try
            {
                // Acts only on the tracker that GetActiveLaserTracker returns.
                LaserTrackerHandle ltHandle = GetActiveLaserTracker();
                if (ltHandle == null)
                {
                    // With no active tracker nothing is reset, and RapidScanControl also keeps its
                    // loaded part and step values.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                // The tracker's part number is set before RapidScanControl is touched, so an
                // exception on the RapidScan side still leaves the tracker reset.
                ltHandle.LaserTrackerViewModel.TrackerPartNumber = "None";
                // Without a RapidScanControl only the tracker's part number is reset, and the
                // method still returns success.
                if (RapidScanControl != null)
                {
                    // After the reset PartIDLoaded is -1 and StepIDLoaded is 0, together with
                    // TrackerPartNumber "None" set above.
                    RapidScanControl.PartIDLoaded = -1;
                    RapidScanControl.StepIDLoaded = 0;
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                // Logs in the same two-entry form as the registration method before reporting
                // failure.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// "LT Change PartID": the active tracker takes the part ID as its view's part ID box hands
        /// it on (SetPartID logs an ID that is not a number and leaves the part number).
        /// </summary>
        private MPError.ErrorCode LaserTrackerChangePartID(string id)
        {
            // There is no try block here, so an exception from GetActiveLaserTracker or SetPartID
            // reaches whoever invoked the command.
            LaserTrackerHandle ltHandle = GetActiveLaserTracker();
            if (ltHandle == null)
            {
                // Same not-found code as the teach reset when no tracker is active.
                return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
            }
            // The id string is passed through unchanged; it is neither trimmed nor checked before
            // SetPartID.
            ltHandle.SetPartID(id);
            // The result does not depend on what SetPartID did with the ID. Whenever SetPartID
            // returns normally, the caller gets MP_TASK_SUCCESS.
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// "SetRSCameraExposure": SetRSCameraExposure reports its outcome under this name, so the
        /// command manager waits for that report and returns it.
        /// </summary>
        private MPError.ErrorCode SetRSCameraExposureCommandFunc(float exp_value)
        {
            // The float goes through unchanged, and the result of SetRSCameraExposure is not
            // examined here.
            SetRSCameraExposure(exp_value);
            // Returns MP_TASK_STARTED rather than a success or failure code, whatever the exposure
            // value was.
            return MPError.ErrorCode.MP_TASK_STARTED;
        }
    }
}
