namespace MeasurePro.Properties {
    public partial class Resources {

        public static string TooltipOpenMeasureProInCompactMode {
            get {
                return ResourceManager.GetString("TooltipOpenMeasureProInCompactMode", resourceCulture);
            }
        }
        
        public static string TooltipOpenMeasureProPreferences {
            get {
                return ResourceManager.GetString("TooltipOpenMeasureProPreferences", resourceCulture);
            }
        }
        
        public static string TooltipOpenMeasureProProject {
            get {
                return ResourceManager.GetString("TooltipOpenMeasureProProject", resourceCulture);
            }
        }
        
        public static string TooltipOpenOfflineScriptManager {
            get {
                return ResourceManager.GetString("TooltipOpenOfflineScriptManager", resourceCulture);
            }
        }
        
        public static string TooltipOpenPLCSettings {
            get {
                return ResourceManager.GetString("TooltipOpenPLCSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenProjectSettings {
            get {
                return ResourceManager.GetString("TooltipOpenProjectSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenRadianSettings {
            get {
                return ResourceManager.GetString("TooltipOpenRadianSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenRapidScanSettings {
            get {
                return ResourceManager.GetString("TooltipOpenRapidScanSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenRobotSettings {
            get {
                return ResourceManager.GetString("TooltipOpenRobotSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenScriptSettings {
            get {
                return ResourceManager.GetString("TooltipOpenScriptSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpensDiagnosticWindowToViewRealTimeDataFromConnectedLADAR {
            get {
                return ResourceManager.GetString("TooltipOpensDiagnosticWindowToViewRealTimeDataFromConnectedLADAR", resourceCulture);
            }
        }
        
        public static string TooltipOpensDiagnosticWindowToViewRealTimeDataFromConnectedRadian {
            get {
                return ResourceManager.GetString("TooltipOpensDiagnosticWindowToViewRealTimeDataFromConnectedRadian", resourceCulture);
            }
        }
        
        public static string TooltipOpensDialogToDisplayRealTimeDataAndOptionToControlI360Head {
            get {
                return ResourceManager.GetString("TooltipOpensDialogToDisplayRealTimeDataAndOptionToControlI360Head", resourceCulture);
            }
        }
        
        public static string TooltipOpensDialogToDisplayRealTimeDataAndOptionToControlLinearRail {
            get {
                return ResourceManager.GetString("TooltipOpensDialogToDisplayRealTimeDataAndOptionToControlLinearRail", resourceCulture);
            }
        }
        
        public static string TooltipOpensDialogToDisplayRealTimeDataAndOptionToControlRobotBasedOnRobotType {
            get {
                return ResourceManager.GetString("TooltipOpensDialogToDisplayRealTimeDataAndOptionToControlRobotBasedOnRobotType", resourceCulture);
            }
        }
        
        public static string TooltipOpensI360HeadSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensI360HeadSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensIScanIFCWindowForCalibration {
            get {
                return ResourceManager.GetString("TooltipOpensIScanIFCWindowForCalibration", resourceCulture);
            }
        }
        
        public static string TooltipOpensIxteVioDialog {
            get {
                return ResourceManager.GetString("TooltipOpensIxteVioDialog", resourceCulture);
            }
        }
        
        public static string TooltipOpensIxteVioDialogForRadianPro {
            get {
                return ResourceManager.GetString("TooltipOpensIxteVioDialogForRadianPro", resourceCulture);
            }
        }
        
        public static string TooltipOpensLADARSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensLADARSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensLinearRailSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensLinearRailSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensMeasureProLogInNotepad {
            get {
                return ResourceManager.GetString("TooltipOpensMeasureProLogInNotepad", resourceCulture);
            }
        }
        
        public static string TooltipOpensMeasureProPreferencesDialogToViewChangeMeasureProRelatedSettings {
            get {
                return ResourceManager.GetString("TooltipOpensMeasureProPreferencesDialogToViewChangeMeasureProRelatedSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpensOfflineScriptManagerDialogForCreatingEditingAndRunningAMeasureProScript {
            get {
                return ResourceManager.GetString("TooltipOpensOfflineScriptManagerDialogForCreatingEditingAndRunningAMeasureProScript", resourceCulture);
            }
        }
        
        public static string TooltipOpenSPCSettings {
            get {
                return ResourceManager.GetString("TooltipOpenSPCSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpensPLCSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensPLCSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensPreviouslySavedMeasureProProject {
            get {
                return ResourceManager.GetString("TooltipOpensPreviouslySavedMeasureProProject", resourceCulture);
            }
        }
        
        public static string TooltipOpensProjectSettingsWindow {
            get {
                return ResourceManager.GetString("TooltipOpensProjectSettingsWindow", resourceCulture);
            }
        }
        
        public static string TooltipOpensRadianSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensRadianSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensRapidScanSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensRapidScanSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensRobotSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensRobotSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensScriptSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensScriptSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensSPCSettingsWindowToSetChangeValues {
            get {
                return ResourceManager.GetString("TooltipOpensSPCSettingsWindowToSetChangeValues", resourceCulture);
            }
        }
        
        public static string TooltipOpensTheWindowForCalibratingTheProGAGEScannerPressTheGreenButtonOnTheArmToCollectPointsAndTheRedButtonToConfirmThePoints {
            get {
                return ResourceManager.GetString("TooltipOpensTheWindowForCalibratingTheProGAGEScannerPressTheGreenButtonOnTheArmToCollectP" +
                        "ointsAndTheRedButtonToConfirmThePoints", resourceCulture);
            }
        }
        
        public static string TooltipOpensUpADialogDetailingAllTheAvailableShortcutsSupportedByMeasurePro {
            get {
                return ResourceManager.GetString("TooltipOpensUpADialogDetailingAllTheAvailableShortcutsSupportedByMeasurePro", resourceCulture);
            }
        }
        
        public static string TooltipOpensUpDialogToJogRadianAndSTSIfConnected {
            get {
                return ResourceManager.GetString("TooltipOpensUpDialogToJogRadianAndSTSIfConnected", resourceCulture);
            }
        }
        
        public static string TooltipOpensUpImportDialogWithTheChosenFile {
            get {
                return ResourceManager.GetString("TooltipOpensUpImportDialogWithTheChosenFile", resourceCulture);
            }
        }
        
        public static string TooltipParksLADARAtHomePositionAfterScanCompletion {
            get {
                return ResourceManager.GetString("TooltipParksLADARAtHomePositionAfterScanCompletion", resourceCulture);
            }
        }
        
        public static string TooltipPerformCameraSearch {
            get {
                return ResourceManager.GetString("TooltipPerformCameraSearch", resourceCulture);
            }
        }
        
        public static string TooltipPerformFrontSightBackSightCheck {
            get {
                return ResourceManager.GetString("TooltipPerformFrontSightBackSightCheck", resourceCulture);
            }
        }
        
        public static string TooltipPerformScaleBarTest {
            get {
                return ResourceManager.GetString("TooltipPerformScaleBarTest", resourceCulture);
            }
        }
        
        public static string TooltipPerformsDeviceVirtualLevel {
            get {
                return ResourceManager.GetString("TooltipPerformsDeviceVirtualLevel", resourceCulture);
            }
        }
        
        public static string TooltipPerformsFrontSightBackSightCheckAndDisplaysResult {
            get {
                return ResourceManager.GetString("TooltipPerformsFrontSightBackSightCheckAndDisplaysResult", resourceCulture);
            }
        }
        
        public static string TooltipPerformsScaleBarTestByScanningToolBalls {
            get {
                return ResourceManager.GetString("TooltipPerformsScaleBarTestByScanningToolBalls", resourceCulture);
            }
        }
        
        public static string TooltipPerformsSearchFocusOperation {
            get {
                return ResourceManager.GetString("TooltipPerformsSearchFocusOperation", resourceCulture);
            }
        }
        
        public static string TooltipPerformsSingleSMRCameraSearch {
            get {
                return ResourceManager.GetString("TooltipPerformsSingleSMRCameraSearch", resourceCulture);
            }
        }
        
        public static string TooltipPerformsVirtualLevelAndCreatesAPlane {
            get {
                return ResourceManager.GetString("TooltipPerformsVirtualLevelAndCreatesAPlane", resourceCulture);
            }
        }

        public static string TooltipPerformVirtualLevel {
            get {
                return ResourceManager.GetString("TooltipPerformVirtualLevel", resourceCulture);
            }
        }
        
        public static string TooltipPickAnchorFeaturesFromCAD {
            get {
                return ResourceManager.GetString("TooltipPickAnchorFeaturesFromCAD", resourceCulture);
            }
        }
        
        public static string TooltipPLCConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipPLCConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipPleaseEnterColorValuesInRGBFormatAndValuesShouldBe0To255 {
            get {
                return ResourceManager.GetString("TooltipPleaseEnterColorValuesInRGBFormatAndValuesShouldBe0To255", resourceCulture);
            }
        }
        
        public static string TooltipPointCloudsMode {
            get {
                return ResourceManager.GetString("TooltipPointCloudsMode", resourceCulture);
            }
        }
        
        public static string TooltipPressCtrlCToCopyOrRightClickAndSelectCopy {
            get {
                return ResourceManager.GetString("TooltipPressCtrlCToCopyOrRightClickAndSelectCopy", resourceCulture);
            }
        }
        
        public static string TooltipProbeCalibrationDialog {
            get {
                return ResourceManager.GetString("TooltipProbeCalibrationDialog", resourceCulture);
            }
        }
        
        public static string TooltipProbeCalibrationDialogDetail {
            get {
                return ResourceManager.GetString("TooltipProbeCalibrationDialogDetail", resourceCulture);
            }
        }
        
        public static string TooltipProbeFeatures {
            get {
                return ResourceManager.GetString("TooltipProbeFeatures", resourceCulture);
            }
        }
        
        public static string TooltipProbingBasedOnSpatialCriteria {
            get {
                return ResourceManager.GetString("TooltipProbingBasedOnSpatialCriteria", resourceCulture);
            }
        }
        
        public static string TooltipProbingBasedOnTemporalCriteria {
            get {
                return ResourceManager.GetString("TooltipProbingBasedOnTemporalCriteria", resourceCulture);
            }
        }
        
        public static string TooltipProGageConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipProGageConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipProGAGEDeviceConfiguration {
            get {
                return ResourceManager.GetString("TooltipProGAGEDeviceConfiguration", resourceCulture);
            }
        }
        
        public static string TooltipProvidesAPII360HeadConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesAPII360HeadConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesDescriptionOfMeasureProReleasedVersions {
            get {
                return ResourceManager.GetString("TooltipProvidesDescriptionOfMeasureProReleasedVersions", resourceCulture);
            }
        }
        
        public static string TooltipProvidesDetailsOfMeasureProSupportedFeaturesAndHowToUseThemInMeasurePro {
            get {
                return ResourceManager.GetString("TooltipProvidesDetailsOfMeasureProSupportedFeaturesAndHowToUseThemInMeasurePro", resourceCulture);
            }
        }
        
        public static string TooltipProvidesDetailsOfTheMeasureProLicenseCanUpdateLicenseInformation {
            get {
                return ResourceManager.GetString("TooltipProvidesDetailsOfTheMeasureProLicenseCanUpdateLicenseInformation", resourceCulture);
            }
        }
        
        public static string TooltipProvidesDifferentDataCollectionOptionsForSMRProbing {
            get {
                return ResourceManager.GetString("TooltipProvidesDifferentDataCollectionOptionsForSMRProbing", resourceCulture);
            }
        }
        
        public static string TooltipProvidesDifferentWaysForFittingDataAndCreateAnAlignmentFrame {
            get {
                return ResourceManager.GetString("TooltipProvidesDifferentWaysForFittingDataAndCreateAnAlignmentFrame", resourceCulture);
            }
        }
        
        public static string TooltipProvidesILTConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesILTConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesLADARConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesLADARConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesLADARWithI360ConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesLADARWithI360ConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesLinearRailConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesLinearRailConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesRadianConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesRadianConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesRapidScanConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesRapidScanConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipProvidesRobotConnectionStatusDarkGreenIfConnectedRedIfNotConnected {
            get {
                return ResourceManager.GetString("TooltipProvidesRobotConnectionStatusDarkGreenIfConnectedRedIfNotConnected", resourceCulture);
            }
        }
        
        public static string TooltipQualityLevel {
            get {
                return ResourceManager.GetString("TooltipQualityLevel", resourceCulture);
            }
        }
        
        public static string TooltipQVC {
            get {
                return ResourceManager.GetString("TooltipQVC", resourceCulture);
            }
        }
        
        public static string TooltipRadianConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipRadianConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipRapidScanConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipRapidScanConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipRapidScanReconstruction {
            get {
                return ResourceManager.GetString("TooltipRapidScanReconstruction", resourceCulture);
            }
        }
        
        public static string TooltipReconstructParametersAreSavedInAutoMeasureResetToReloadTheParametersInNextAutoMeasureLoop {
            get {
                return ResourceManager.GetString("TooltipReconstructParametersAreSavedInAutoMeasureResetToReloadTheParametersInNextAutoMeasu" +
                        "reLoop", resourceCulture);
            }
        }
        
        public static string TooltipRecordScript {
            get {
                return ResourceManager.GetString("TooltipRecordScript", resourceCulture);
            }
        }
        
        public static string TooltipRecordsMeasureProMenuButtonClicksAndAddsToAScript {
            get {
                return ResourceManager.GetString("TooltipRecordsMeasureProMenuButtonClicksAndAddsToAScript", resourceCulture);
            }
        }
        
        public static string TooltipRecoversCorruptedDataTreeFromProjectLoading {
            get {
                return ResourceManager.GetString("TooltipRecoversCorruptedDataTreeFromProjectLoading", resourceCulture);
            }
        }
        
        public static string TooltipRepeatScript {
            get {
                return ResourceManager.GetString("TooltipRepeatScript", resourceCulture);
            }
        }
        
        public static string TooltipResetTrackerTeach {
            get {
                return ResourceManager.GetString("TooltipResetTrackerTeach", resourceCulture);
            }
        }
        
        public static string TooltipRestoreParkedLADAR {
            get {
                return ResourceManager.GetString("TooltipRestoreParkedLADAR", resourceCulture);
            }
        }
        
        public static string TooltipRestoresLADARToPreviousPositionFromPark {
            get {
                return ResourceManager.GetString("TooltipRestoresLADARToPreviousPositionFromPark", resourceCulture);
            }
        }
        
        public static string TooltipReverseSelection {
            get {
                return ResourceManager.GetString("TooltipReverseSelection", resourceCulture);
            }
        }
        
        public static string TooltipReversesTheUnselectedPointsToSelectedInTheVisualization {
            get {
                return ResourceManager.GetString("TooltipReversesTheUnselectedPointsToSelectedInTheVisualization", resourceCulture);
            }
        }
        
        public static string TooltipRobotConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipRobotConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipRobotProgramName {
            get {
                return ResourceManager.GetString("TooltipRobotProgramName", resourceCulture);
            }
        }
        
        public static string TooltipRunsALoadedOrCreatedScriptCompletelyWithoutBreakUnlessAnErrorOccurs {
            get {
                return ResourceManager.GetString("TooltipRunsALoadedOrCreatedScriptCompletelyWithoutBreakUnlessAnErrorOccurs", resourceCulture);
            }
        }
        
        public static string TooltipRunScript {
            get {
                return ResourceManager.GetString("TooltipRunScript", resourceCulture);
            }
        }
        
        public static string TooltipRunsLoadedOrCreatedScriptInfinitelyUntilUserIntervenesOrErrorOccurs {
            get {
                return ResourceManager.GetString("TooltipRunsLoadedOrCreatedScriptInfinitelyUntilUserIntervenesOrErrorOccurs", resourceCulture);
            }
        }
        
        public static string TooltipSaveMeasureProScript {
            get {
                return ResourceManager.GetString("TooltipSaveMeasureProScript", resourceCulture);
            }
        }
        
        public static string TooltipSavesCurrentProjectAndCreatesANewMeasureProProject {
            get {
                return ResourceManager.GetString("TooltipSavesCurrentProjectAndCreatesANewMeasureProProject", resourceCulture);
            }
        }
        
        public static string TooltipSaveSelectedPoints {
            get {
                return ResourceManager.GetString("TooltipSaveSelectedPoints", resourceCulture);
            }
        }
        
        public static string TooltipSavesMeasureProScriptToAFile {
            get {
                return ResourceManager.GetString("TooltipSavesMeasureProScriptToAFile", resourceCulture);
            }
        }
        
        public static string TooltipSavesSelectedPointsToAFile {
            get {
                return ResourceManager.GetString("TooltipSavesSelectedPointsToAFile", resourceCulture);
            }
        }
        
        public static string TooltipSavesTheCurrentMeasureProProject {
            get {
                return ResourceManager.GetString("TooltipSavesTheCurrentMeasureProProject", resourceCulture);
            }
        }
        
        public static string TooltipSavesTheCurrentMeasureProProjectInAnotherDirectoryAndMakeNewLocationAsCurrentProject {
            get {
                return ResourceManager.GetString("TooltipSavesTheCurrentMeasureProProjectInAnotherDirectoryAndMakeNewLocationAsCurrentProjec" +
                        "t", resourceCulture);
            }
        }
        
        public static string TooltipSaveTheReportAsAnExcelFileAsIs {
            get {
                return ResourceManager.GetString("TooltipSaveTheReportAsAnExcelFileAsIs", resourceCulture);
            }
        }
        
        public static string TooltipSaveTheReportAsAnExcelFileWithOneFeaturePerRow {
            get {
                return ResourceManager.GetString("TooltipSaveTheReportAsAnExcelFileWithOneFeaturePerRow", resourceCulture);
            }
        }
        
        public static string TooltipSaveTheReportAsAPDF {
            get {
                return ResourceManager.GetString("TooltipSaveTheReportAsAPDF", resourceCulture);
            }
        }
        
        public static string TooltipSearchFocus {
            get {
                return ResourceManager.GetString("TooltipSearchFocus", resourceCulture);
            }
        }
        
        public static string TooltipSelectThisItemForStatisticalAnalysis {
            get {
                return ResourceManager.GetString("TooltipSelectThisItemForStatisticalAnalysis", resourceCulture);
            }
        }
        
        public static string TooltipSendPointCloudsToPolyWorks {
            get {
                return ResourceManager.GetString("TooltipSendPointCloudsToPolyWorks", resourceCulture);
            }
        }
        
        public static string TooltipSendsAllPointCloudsInMeasureProToPolyWorks {
            get {
                return ResourceManager.GetString("TooltipSendsAllPointCloudsInMeasureProToPolyWorks", resourceCulture);
            }
        }
        
        public static string TooltipSendsLADARToBirdBathPreviousLocationIsRestoredBasedOnRestoreSetting {
            get {
                return ResourceManager.GetString("TooltipSendsLADARToBirdBathPreviousLocationIsRestoredBasedOnRestoreSetting", resourceCulture);
            }
        }
        
        public static string TooltipSendsRadianToBirdBath {
            get {
                return ResourceManager.GetString("TooltipSendsRadianToBirdBath", resourceCulture);
            }
        }
        
        public static string TooltipServoIdleMode {
            get {
                return ResourceManager.GetString("TooltipServoIdleMode", resourceCulture);
            }
        }
        
        public static string TooltipSetsBoundaryDetectionThresholdMin0AndMax255 {
            get {
                return ResourceManager.GetString("TooltipSetsBoundaryDetectionThresholdMin0AndMax255", resourceCulture);
            }
        }
        
        public static string TooltipSetsLineIntensityThresholdMin0AndMax255 {
            get {
                return ResourceManager.GetString("TooltipSetsLineIntensityThresholdMin0AndMax255", resourceCulture);
            }
        }
        
        public static string TooltipSetsPointCloudResolutionMin0100AndMax999990 {
            get {
                return ResourceManager.GetString("TooltipSetsPointCloudResolutionMin0100AndMax999990", resourceCulture);
            }
        }
        
        public static string TooltipSetTo001GetTheMaximumPointCloudsWithLowQuality {
            get {
                return ResourceManager.GetString("TooltipSetTo001GetTheMaximumPointCloudsWithLowQuality", resourceCulture);
            }
        }
        
        public static string TooltipSetTo010GetTheMinimumPointCloudsWithHighQuality {
            get {
                return ResourceManager.GetString("TooltipSetTo010GetTheMinimumPointCloudsWithHighQuality", resourceCulture);
            }
        }
        
        public static string TooltipSetTo01TheEdgeBoundaryPointsAreGeneratedInTheOuterPositionWhereTheFeaturesAreLARGER {
            get {
                return ResourceManager.GetString("TooltipSetTo01TheEdgeBoundaryPointsAreGeneratedInTheOuterPositionWhereTheFeaturesAreLARGER" +
                        "", resourceCulture);
            }
        }
        
        public static string TooltipSetTo0RapidScanCanGeneratePointCloudsFromAFarDistanceWhichTheRepresentingPixelInLeftRightImagesHas0PixelDistance {
            get {
                return ResourceManager.GetString("TooltipSetTo0RapidScanCanGeneratePointCloudsFromAFarDistanceWhichTheRepresentingPixelInLef" +
                        "tRightImagesHas0PixelDistance", resourceCulture);
            }
        }
        
        public static string TooltipSetTo110CalculationWillUseGPUWithSMOOTHEffectsWhichIsSLOWER {
            get {
                return ResourceManager.GetString("TooltipSetTo110CalculationWillUseGPUWithSMOOTHEffectsWhichIsSLOWER", resourceCulture);
            }
        }
        
        public static string TooltipSetTo1115CalculationWillMaximizeTheGPUUsageWhichIsFASTER {
            get {
                return ResourceManager.GetString("TooltipSetTo1115CalculationWillMaximizeTheGPUUsageWhichIsFASTER", resourceCulture);
            }
        }
        
        public static string TooltipSetTo1500RapidScanCanGeneratePointCloudsWithADeepDepthTheReconstructionIsTheSlowest {
            get {
                return ResourceManager.GetString("TooltipSetTo1500RapidScanCanGeneratePointCloudsWithADeepDepthTheReconstructionIsTheSlowest" +
                        "", resourceCulture);
            }
        }
        
        public static string TooltipSetTo200RapidScanCanGeneratePointCloudsWithAShallowDepthTheReconstructionIsTheFastest {
            get {
                return ResourceManager.GetString("TooltipSetTo200RapidScanCanGeneratePointCloudsWithAShallowDepthTheReconstructionIsTheFast" +
                        "est", resourceCulture);
            }
        }
        
        public static string TooltipSetTo20DetectsLessBoundaryPointsWithMaximumConfidence {
            get {
                return ResourceManager.GetString("TooltipSetTo20DetectsLessBoundaryPointsWithMaximumConfidence", resourceCulture);
            }
        }
        
        public static string TooltipSetTo2DetectsMaximumBoundaryPointsWithLessConfidence {
            get {
                return ResourceManager.GetString("TooltipSetTo2DetectsMaximumBoundaryPointsWithLessConfidence", resourceCulture);
            }
        }
        
        public static string TooltipSetTo30TheEdgeBoundaryPointsAreGeneratedInTheInnerPositionWhereTheFeaturesAreSMALLER {
            get {
                return ResourceManager.GetString("TooltipSetTo30TheEdgeBoundaryPointsAreGeneratedInTheInnerPositionWhereTheFeaturesAreSMALLE" +
                        "R", resourceCulture);
            }
        }
        
        public static string TooltipSetTo600RapidScanCanGeneratePointCloudsFromACloseDistanceWhichTheRepresentingPixelInLeftRightImagesHasA600PixelDistance {
            get {
                return ResourceManager.GetString("TooltipSetTo600RapidScanCanGeneratePointCloudsFromACloseDistanceWhichTheRepresentingPixelIn" +
                        "LeftRightImagesHasA600PixelDistance", resourceCulture);
            }
        }
        
        public static string TooltipSetToAllRapidScanWillGenerateAllPointClouds {
            get {
                return ResourceManager.GetString("TooltipSetToAllRapidScanWillGenerateAllPointClouds", resourceCulture);
            }
        }
        
        public static string TooltipSetToFeaturesRapidScanWillOnlyGenerateFeaturesPointClouds {
            get {
                return ResourceManager.GetString("TooltipSetToFeaturesRapidScanWillOnlyGenerateFeaturesPointClouds", resourceCulture);
            }
        }
        
        public static string TooltipSetToOFFDISABLETheEdgeBoundaryDetection {
            get {
                return ResourceManager.GetString("TooltipSetToOFFDISABLETheEdgeBoundaryDetection", resourceCulture);
            }
        }
        
        public static string TooltipSetToOFFDISABLETheNoiseRemovalFunction {
            get {
                return ResourceManager.GetString("TooltipSetToOFFDISABLETheNoiseRemovalFunction", resourceCulture);
            }
        }
        
        public static string TooltipSetToOFFDISABLETheSurfacePointsSmoothAndReorganization {
            get {
                return ResourceManager.GetString("TooltipSetToOFFDISABLETheSurfacePointsSmoothAndReorganization", resourceCulture);
            }
        }
        
        public static string TooltipSetToONENABLETheEdgeBoundaryDetection {
            get {
                return ResourceManager.GetString("TooltipSetToONENABLETheEdgeBoundaryDetection", resourceCulture);
            }
        }
        
        public static string TooltipSetToONENABLETheNoiseRemovalFunction {
            get {
                return ResourceManager.GetString("TooltipSetToONENABLETheNoiseRemovalFunction", resourceCulture);
            }
        }
        
        public static string TooltipSetToONENABLETheSurfacePointsSmoothAndReorganization {
            get {
                return ResourceManager.GetString("TooltipSetToONENABLETheSurfacePointsSmoothAndReorganization", resourceCulture);
            }
        }
        
        public static string TooltipSetToSurfaceRapidScanWillOnlyGenerateSurfacePointClouds {
            get {
                return ResourceManager.GetString("TooltipSetToSurfaceRapidScanWillOnlyGenerateSurfacePointClouds", resourceCulture);
            }
        }
        
        public static string TooltipSetUnsetIScan3DAutoExposure {
            get {
                return ResourceManager.GetString("TooltipSetUnsetIScan3DAutoExposure", resourceCulture);
            }
        }
        
        public static string TooltipShowGPUInfo {
            get {
                return ResourceManager.GetString("TooltipShowGPUInfo", resourceCulture);
            }
        }
        
        public static string TooltipShowHideDeviceRealtimeDataInVisualizeWindow {
            get {
                return ResourceManager.GetString("TooltipShowHideDeviceRealtimeDataInVisualizeWindow", resourceCulture);
            }
        }
        
        public static string TooltipShowHideMarkPoints {
            get {
                return ResourceManager.GetString("TooltipShowHideMarkPoints", resourceCulture);
            }
        }
        
        public static string TooltipShowOrHideTheMarkPointsObtainedFromScanningWithTheHandheldScanner {
            get {
                return ResourceManager.GetString("TooltipShowOrHideTheMarkPointsObtainedFromScanningWithTheHandheldScanner", resourceCulture);
            }
        }
        
        public static string TooltipShowsHideInstructionsForDefiningANewPartInMeasurePro {
            get {
                return ResourceManager.GetString("TooltipShowsHideInstructionsForDefiningANewPartInMeasurePro", resourceCulture);
            }
        }
        
        public static string TooltipShowsLockedOnTargetInVisualizer {
            get {
                return ResourceManager.GetString("TooltipShowsLockedOnTargetInVisualizer", resourceCulture);
            }
        }
        
        public static string TooltipShowsRobotOfflineProgramNameInControllerOrMeasureProTaughtPositionsFileName {
            get {
                return ResourceManager.GetString("TooltipShowsRobotOfflineProgramNameInControllerOrMeasureProTaughtPositionsFileName", resourceCulture);
            }
        }
        
        public static string TooltipShowsTheConnectionStatusOfTheLADAR {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfTheLADAR", resourceCulture);
            }
        }
        
        public static string TooltipShowsTheConnectionStatusOfThePLC {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfThePLC", resourceCulture);
            }
        }
        
        public static string TooltipShowsTheConnectionStatusOfTheProGage {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfTheProGage", resourceCulture);
            }
        }
    }
}
