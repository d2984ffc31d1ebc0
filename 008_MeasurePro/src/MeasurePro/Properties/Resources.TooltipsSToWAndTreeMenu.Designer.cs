namespace MeasurePro.Properties {
    public partial class Resources {

        public static string TooltipShowsTheConnectionStatusOfTheRadian {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfTheRadian", resourceCulture);
            }
        }

        public static string TooltipShowsTheConnectionStatusOfTheRapidScan {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfTheRapidScan", resourceCulture);
            }
        }
        public static string TooltipShowsTheConnectionStatusOfTheRobot {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfTheRobot", resourceCulture);
            }
        }

        public static string TooltipShowsTheConnectionStatusOfTheSPC {
            get {
                return ResourceManager.GetString("TooltipShowsTheConnectionStatusOfTheSPC", resourceCulture);
            }
        }
        public static string TooltipShowsTheGPUInformationOfTheCurrentSystem {
            get {
                return ResourceManager.GetString("TooltipShowsTheGPUInformationOfTheCurrentSystem", resourceCulture);
            }
        }
        public static string TooltipShowTargetInVisualizer {
            get {
                return ResourceManager.GetString("TooltipShowTargetInVisualizer", resourceCulture);
            }
        }
        public static string TooltipSoftTriggerIScanProbe {
            get {
                return ResourceManager.GetString("TooltipSoftTriggerIScanProbe", resourceCulture);
            }
        }
        public static string TooltipSoftTriggerVProbe {
            get {
                return ResourceManager.GetString("TooltipSoftTriggerVProbe", resourceCulture);
            }
        }
        public static string TooltipSPCConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipSPCConnectionStatus", resourceCulture);
            }
        }
        public static string TooltipStartDataCollectionProcessForVProbe {
            get {
                return ResourceManager.GetString("TooltipStartDataCollectionProcessForVProbe", resourceCulture);
            }
        }
        public static string TooltipStartDataCollectionVProbe {
            get {
                return ResourceManager.GetString("TooltipStartDataCollectionVProbe", resourceCulture);
            }
        }
        public static string TooltipStartIScanScanning {
            get {
                return ResourceManager.GetString("TooltipStartIScanScanning", resourceCulture);
            }
        }
        public static string TooltipStartPolyWorksScript {
            get {
                return ResourceManager.GetString("TooltipStartPolyWorksScript", resourceCulture);
            }
        }
        public static string TooltipStartsCurrentlyLoadedPolyWorksScript {
            get {
                return ResourceManager.GetString("TooltipStartsCurrentlyLoadedPolyWorksScript", resourceCulture);
            }
        }
        public static string TooltipStartsLoadedProgram {
            get {
                return ResourceManager.GetString("TooltipStartsLoadedProgram", resourceCulture);
            }
        }
        public static string TooltipStartsStopScanPreviouslyGeneratedPathWillBeUsedForScan {
            get {
                return ResourceManager.GetString("TooltipStartsStopScanPreviouslyGeneratedPathWillBeUsedForScan", resourceCulture);
            }
        }
        public static string TooltipStartsStopsContinuousProbingModeForProGAGEAfterStartingHoldTheGreenButtonOnTheArmToCollectData {
            get {
                return ResourceManager.GetString("TooltipStartsStopsContinuousProbingModeForProGAGEAfterStartingHoldTheGreenButtonOnTheArmToCollectData", resourceCulture);
            }
        }
        public static string TooltipStartsStopsDynamic6DDataCollection {
            get {
                return ResourceManager.GetString("TooltipStartsStopsDynamic6DDataCollection", resourceCulture);
            }
        }
        public static string TooltipStartsStopsIScanDataCollectionToReceiveDataTriggerIScanHardwareAndAndStartScanning {
            get {
                return ResourceManager.GetString("TooltipStartsStopsIScanDataCollectionToReceiveDataTriggerIScanHardwareAndAndStartScanning", resourceCulture);
            }
        }
        public static string TooltipStartStopContinuousProbing {
            get {
                return ResourceManager.GetString("TooltipStartStopContinuousProbing", resourceCulture);
            }
        }
        public static string TooltipStartStopIScan {
            get {
                return ResourceManager.GetString("TooltipStartStopIScan", resourceCulture);
            }
        }
        public static string TooltipStartStopScan {
            get {
                return ResourceManager.GetString("TooltipStartStopScan", resourceCulture);
            }
        }
        public static string TooltipStartStopScanLaserPoints {
            get {
                return ResourceManager.GetString("TooltipStartStopScanLaserPoints", resourceCulture);
            }
        }
        public static string TooltipStartStopScanMarkers {
            get {
                return ResourceManager.GetString("TooltipStartStopScanMarkers", resourceCulture);
            }
        }
        public static string TooltipStartStopSMRProbing {
            get {
                return ResourceManager.GetString("TooltipStartStopSMRProbing", resourceCulture);
            }
        }
        public static string TooltipStartStopsProbingBasedOnSpatialCriteria {
            get {
                return ResourceManager.GetString("TooltipStartStopsProbingBasedOnSpatialCriteria", resourceCulture);
            }
        }
        public static string TooltipStartStopsProbingBasedOnTemporalCriteria {
            get {
                return ResourceManager.GetString("TooltipStartStopsProbingBasedOnTemporalCriteria", resourceCulture);
            }
        }
        public static string TooltipStartTheScanProcessForVProbe {
            get {
                return ResourceManager.GetString("TooltipStartTheScanProcessForVProbe", resourceCulture);
            }
        }
        public static string TooltipStatusMessage {
            get {
                return ResourceManager.GetString("TooltipStatusMessage", resourceCulture);
            }
        }
        public static string TooltipStepIntoEachPosition {
            get {
                return ResourceManager.GetString("TooltipStepIntoEachPosition", resourceCulture);
            }
        }
        public static string TooltipStepRun {
            get {
                return ResourceManager.GetString("TooltipStepRun", resourceCulture);
            }
        }
        public static string TooltipStepsIntoEachLineInRobotProgramInControllerOrMeasureProTaughtPositions {
            get {
                return ResourceManager.GetString("TooltipStepsIntoEachLineInRobotProgramInControllerOrMeasureProTaughtPositions", resourceCulture);
            }
        }
        public static string TooltipStepsIntoEachLineOfScriptAndWaitsForUserToClickThisButtonAgainToMoveOntoNextScriptCommand {
            get {
                return ResourceManager.GetString("TooltipStepsIntoEachLineOfScriptAndWaitsForUserToClickThisButtonAgainToMoveOntoNextScriptCommand", resourceCulture);
            }
        }
        public static string TooltipStopCurrentExecutingRobotProgram {
            get {
                return ResourceManager.GetString("TooltipStopCurrentExecutingRobotProgram", resourceCulture);
            }
        }
        public static string TooltipStopScript {
            get {
                return ResourceManager.GetString("TooltipStopScript", resourceCulture);
            }
        }
        public static string TooltipStopsCurrentlyExecutingRobotProgram {
            get {
                return ResourceManager.GetString("TooltipStopsCurrentlyExecutingRobotProgram", resourceCulture);
            }
        }
        public static string TooltipStopsCurrentlyExecutingScriptClickRunOrStepRunToStartAgain {
            get {
                return ResourceManager.GetString("TooltipStopsCurrentlyExecutingScriptClickRunOrStepRunToStartAgain", resourceCulture);
            }
        }
        public static string TooltipSurfaceSmooth {
            get {
                return ResourceManager.GetString("TooltipSurfaceSmooth", resourceCulture);
            }
        }
        public static string TooltipTheDepthOfPointCloudsWhichRapidScanCanGenerate {
            get {
                return ResourceManager.GetString("TooltipTheDepthOfPointCloudsWhichRapidScanCanGenerate", resourceCulture);
            }
        }
        public static string TooltipTheMaximumDepthOfPointCloudsRapidScanCanGenerate {
            get {
                return ResourceManager.GetString("TooltipTheMaximumDepthOfPointCloudsRapidScanCanGenerate", resourceCulture);
            }
        }
        public static string TooltipTheModeOfPointCloudsCalculationTheLargerTheSettingTheFasterTheCalculationWillBe {
            get {
                return ResourceManager.GetString("TooltipTheModeOfPointCloudsCalculationTheLargerTheSettingTheFasterTheCalculationWillBe", resourceCulture);
            }
        }
        public static string TooltipTheModeOfPointCloudsGeneration {
            get {
                return ResourceManager.GetString("TooltipTheModeOfPointCloudsGeneration", resourceCulture);
            }
        }
        public static string TooltipTheQualityLevelOfTheGeneratePointCloudsTheHigherTheSettingTheHigherQualityOfThePointCloudsButTheLessOfThePoints {
            get {
                return ResourceManager.GetString("TooltipTheQualityLevelOfTheGeneratePointCloudsTheHigherTheSettingTheHigherQualityOfThePointCloudsButTheLessOfThePoints", resourceCulture);
            }
        }
        public static string TooltipTheThresholdWhichDecidesHowTheAlgorithmDetectsTheEdgeBoundaryPoints {
            get {
                return ResourceManager.GetString("TooltipTheThresholdWhichDecidesHowTheAlgorithmDetectsTheEdgeBoundaryPoints", resourceCulture);
            }
        }
        public static string TooltipTheValueWhichDecidesTheEdgeBoundaryPointsPositionsInSubPixelLevelWhenTheSettingIs01ScaleLargerTheFeatureIs018Pixel0017mmSmaller {
            get {
                return ResourceManager.GetString("TooltipTheValueWhichDecidesTheEdgeBoundaryPointsPositionsInSubPixelLevelWhenTheSettingIs01ScaleLargerTheFeatureIs018Pixel0017mmSmaller", resourceCulture);
            }
        }
        public static string TooltipThisActionWillMimicPressingButtonInIScanProbe {
            get {
                return ResourceManager.GetString("TooltipThisActionWillMimicPressingButtonInIScanProbe", resourceCulture);
            }
        }
        public static string TooltipThisActionWillMimicPressingButtonInVProbe {
            get {
                return ResourceManager.GetString("TooltipThisActionWillMimicPressingButtonInVProbe", resourceCulture);
            }
        }
        public static string TooltipToggleCollapseOrExpandAllTreeNodesControlQ {
            get {
                return ResourceManager.GetString("TooltipToggleCollapseOrExpandAllTreeNodesControlQ", resourceCulture);
            }
        }
        public static string TooltipToggleHideOrShowAllDataControlW {
            get {
                return ResourceManager.GetString("TooltipToggleHideOrShowAllDataControlW", resourceCulture);
            }
        }
        public static string TooltipTogglesBetweenServoAndIdleMode {
            get {
                return ResourceManager.GetString("TooltipTogglesBetweenServoAndIdleMode", resourceCulture);
            }
        }
        public static string TooltipTTLMeasurement {
            get {
                return ResourceManager.GetString("TooltipTTLMeasurement", resourceCulture);
            }
        }
        public static string TooltipUpdateAllTheItemsInTheReportWithTheirCurrentVersionInTheTree {
            get {
                return ResourceManager.GetString("TooltipUpdateAllTheItemsInTheReportWithTheirCurrentVersionInTheTree", resourceCulture);
            }
        }
        public static string TooltipUpdatesOnRapidScanReconstructionProgress {
            get {
                return ResourceManager.GetString("TooltipUpdatesOnRapidScanReconstructionProgress", resourceCulture);
            }
        }
        public static string TooltipUpdateThisItemWithItsCurrentVersionInTheTree {
            get {
                return ResourceManager.GetString("TooltipUpdateThisItemWithItsCurrentVersionInTheTree", resourceCulture);
            }
        }
        public static string TooltipUseShortExposureTimeForSHINYPartsAndLongExposureTimeForDARKParts {
            get {
                return ResourceManager.GetString("TooltipUseShortExposureTimeForSHINYPartsAndLongExposureTimeForDARKParts", resourceCulture);
            }
        }
        public static string TooltipValuesAreBetween01To995 {
            get {
                return ResourceManager.GetString("TooltipValuesAreBetween01To995", resourceCulture);
            }
        }
        public static string TooltipValuesShouldBeBetween0And15 {
            get {
                return ResourceManager.GetString("TooltipValuesShouldBeBetween0And15", resourceCulture);
            }
        }
        public static string TooltipVirtualLevelOptions {
            get {
                return ResourceManager.GetString("TooltipVirtualLevelOptions", resourceCulture);
            }
        }
        public static string TooltipWhatVariableToUseForTheXAxisForScatterPlots {
            get {
                return ResourceManager.GetString("TooltipWhatVariableToUseForTheXAxisForScatterPlots", resourceCulture);
            }
        }
        public static string TooltipWhatVariableToUseForTheXAxisForScatterPlotsOfNonFeatureItemsSuchAsRelationships {
            get {
                return ResourceManager.GetString("TooltipWhatVariableToUseForTheXAxisForScatterPlotsOfNonFeatureItemsSuchAsRelationships", resourceCulture);
            }
        }
        public static string TooltipWillPopulateTheFieldsWithExistingDataInMeasurePro {
            get {
                return ResourceManager.GetString("TooltipWillPopulateTheFieldsWithExistingDataInMeasurePro", resourceCulture);
            }
        }
        public static string TooltipWirelessConfiguration {
            get {
                return ResourceManager.GetString("TooltipWirelessConfiguration", resourceCulture);
            }
        }
        public static string Tracker {
            get {
                return ResourceManager.GetString("Tracker", resourceCulture);
            }
        }
        public static string TreeAddAllToActiveReport {
            get {
                return ResourceManager.GetString("TreeAddAllToActiveReport", resourceCulture);
            }
        }
        public static string TreeAddDevicePosition {
            get {
                return ResourceManager.GetString("TreeAddDevicePosition", resourceCulture);
            }
        }
        public static string TreeAddProjecttoActiveReport {
            get {
                return ResourceManager.GetString("TreeAddProjecttoActiveReport", resourceCulture);
            }
        }
        public static string TreeAddSelectedToActiveReport {
            get {
                return ResourceManager.GetString("TreeAddSelectedToActiveReport", resourceCulture);
            }
        }
        public static string TreeAddToActiveReport {
            get {
                return ResourceManager.GetString("TreeAddToActiveReport", resourceCulture);
            }
        }
        public static string TreeAssignNewDevicePosition {
            get {
                return ResourceManager.GetString("TreeAssignNewDevicePosition", resourceCulture);
            }
        }
        public static string TreeAutoExtractFromPointClouds {
            get {
                return ResourceManager.GetString("TreeAutoExtractFromPointClouds", resourceCulture);
            }
        }
        public static string TreeAutoExtractMeasuredFeature {
            get {
                return ResourceManager.GetString("TreeAutoExtractMeasuredFeature", resourceCulture);
            }
        }
        public static string TreeBatchSinglePointMeasurement {
            get {
                return ResourceManager.GetString("TreeBatchSinglePointMeasurement", resourceCulture);
            }
        }
        public static string TreeCADs {
            get {
                return ResourceManager.GetString("TreeCADs", resourceCulture);
            }
        }
        public static string TreeCalculateMesh {
            get {
                return ResourceManager.GetString("TreeCalculateMesh", resourceCulture);
            }
        }
        public static string TreeCalculateNormalVector {
            get {
                return ResourceManager.GetString("TreeCalculateNormalVector", resourceCulture);
            }
        }
        public static string TreeChangeColor {
            get {
                return ResourceManager.GetString("TreeChangeColor", resourceCulture);
            }
        }
        public static string TreeCollectSMRsForLDLTTransformation {
            get {
                return ResourceManager.GetString("TreeCollectSMRsForLDLTTransformation", resourceCulture);
            }
        }
        public static string TreeColorMaps {
            get {
                return ResourceManager.GetString("TreeColorMaps", resourceCulture);
            }
        }
        public static string TreeCreateColormapFromPointCloud {
            get {
                return ResourceManager.GetString("TreeCreateColormapFromPointCloud", resourceCulture);
            }
        }
        public static string TreeCreateDuplicateNode {
            get {
                return ResourceManager.GetString("TreeCreateDuplicateNode", resourceCulture);
            }
        }
        public static string TreeCreateEmptyGroup {
            get {
                return ResourceManager.GetString("TreeCreateEmptyGroup", resourceCulture);
            }
        }
        public static string TreeCreateNewAndAddAllToReport {
            get {
                return ResourceManager.GetString("TreeCreateNewAndAddAllToReport", resourceCulture);
            }
        }
        public static string TreeCreateNewAndAddSelectedToReport {
            get {
                return ResourceManager.GetString("TreeCreateNewAndAddSelectedToReport", resourceCulture);
            }
        }
        public static string TreeCreateNewAndAddToReport {
            get {
                return ResourceManager.GetString("TreeCreateNewAndAddToReport", resourceCulture);
            }
        }
        public static string TreeCreateTriangleMesh {
            get {
                return ResourceManager.GetString("TreeCreateTriangleMesh", resourceCulture);
            }
        }
        public static string TreeDeleteSelected {
            get {
                return ResourceManager.GetString("TreeDeleteSelected", resourceCulture);
            }
        }
        public static string TreeDevicePositions {
            get {
                return ResourceManager.GetString("TreeDevicePositions", resourceCulture);
            }
        }
        public static string TreeDownSample {
            get {
                return ResourceManager.GetString("TreeDownSample", resourceCulture);
            }
        }
        public static string TreeEditAnnotationProperties {
            get {
                return ResourceManager.GetString("TreeEditAnnotationProperties", resourceCulture);
            }
        }
        public static string TreeEditDatumName {
            get {
                return ResourceManager.GetString("TreeEditDatumName", resourceCulture);
            }
        }
        public static string TreeEditDefaultReportDetails {
            get {
                return ResourceManager.GetString("TreeEditDefaultReportDetails", resourceCulture);
            }
        }
        public static string TreeEditDetails {
            get {
                return ResourceManager.GetString("TreeEditDetails", resourceCulture);
            }
        }
        public static string TreeEditFrame {
            get {
                return ResourceManager.GetString("TreeEditFrame", resourceCulture);
            }
        }
        public static string TreeEditReportControlTemplates {
            get {
                return ResourceManager.GetString("TreeEditReportControlTemplates", resourceCulture);
            }
        }
        public static string TreeExport {
            get {
                return ResourceManager.GetString("TreeExport", resourceCulture);
            }
        }
        public static string TreeExportAll {
            get {
                return ResourceManager.GetString("TreeExportAll", resourceCulture);
            }
        }
        public static string TreeExportCADToHSFFile {
            get {
                return ResourceManager.GetString("TreeExportCADToHSFFile", resourceCulture);
            }
        }
        public static string TreeExportData {
            get {
                return ResourceManager.GetString("TreeExportData", resourceCulture);
            }
        }
        public static string TreeExportSelected {
            get {
                return ResourceManager.GetString("TreeExportSelected", resourceCulture);
            }
        }
        public static string TreeExtractFeatures {
            get {
                return ResourceManager.GetString("TreeExtractFeatures", resourceCulture);
            }
        }
        public static string TreeExtractPointFeatures {
            get {
                return ResourceManager.GetString("TreeExtractPointFeatures", resourceCulture);
            }
        }
        public static string TreeFeatures {
            get {
                return ResourceManager.GetString("TreeFeatures", resourceCulture);
            }
        }
        public static string TreeFrames {
            get {
                return ResourceManager.GetString("TreeFrames", resourceCulture);
            }
        }
        public static string TreeGeneratePath {
            get {
                return ResourceManager.GetString("TreeGeneratePath", resourceCulture);
            }
        }
        public static string TreeGeneratePathAndScan {
            get {
                return ResourceManager.GetString("TreeGeneratePathAndScan", resourceCulture);
            }
        }
        public static string TreeGeneratePathAndScanForSelected {
            get {
                return ResourceManager.GetString("TreeGeneratePathAndScanForSelected", resourceCulture);
            }
        }
        public static string TreeGeneratePathForSelected {
            get {
                return ResourceManager.GetString("TreeGeneratePathForSelected", resourceCulture);
            }
        }
        public static string TreeGroupIntoAPointcloud {
            get {
                return ResourceManager.GetString("TreeGroupIntoAPointcloud", resourceCulture);
            }
        }
        public static string TreeGroupIntoPointcloud {
            get {
                return ResourceManager.GetString("TreeGroupIntoPointcloud", resourceCulture);
            }
        }
        public static string TreeGroupSelected {
            get {
                return ResourceManager.GetString("TreeGroupSelected", resourceCulture);
            }
        }
        public static string TreeGroupToPointClouds {
            get {
                return ResourceManager.GetString("TreeGroupToPointClouds", resourceCulture);
            }
        }
        public static string TreeHideAll {
            get {
                return ResourceManager.GetString("TreeHideAll", resourceCulture);
            }
        }
        public static string TreeHideAllAnnotations {
            get {
                return ResourceManager.GetString("TreeHideAllAnnotations", resourceCulture);
            }
        }
        public static string TreeHideAnnotation {
            get {
                return ResourceManager.GetString("TreeHideAnnotation", resourceCulture);
            }
        }
        public static string TreeHideNormals {
            get {
                return ResourceManager.GetString("TreeHideNormals", resourceCulture);
            }
        }
        public static string TreeHideRangeInfo {
            get {
                return ResourceManager.GetString("TreeHideRangeInfo", resourceCulture);
            }
        }
        public static string TreeHideSelected {
            get {
                return ResourceManager.GetString("TreeHideSelected", resourceCulture);
            }
        }
        public static string TreeHideSelectedAnnotations {
            get {
                return ResourceManager.GetString("TreeHideSelectedAnnotations", resourceCulture);
            }
        }
        public static string TreeInstruments {
            get {
                return ResourceManager.GetString("TreeInstruments", resourceCulture);
            }
        }
        public static string TreeLDScalebarCalibration {
            get {
                return ResourceManager.GetString("TreeLDScalebarCalibration", resourceCulture);
            }
        }
        public static string TreeLinkMeasuredToNominal {
            get {
                return ResourceManager.GetString("TreeLinkMeasuredToNominal", resourceCulture);
            }
        }
        public static string TreeMergeAll {
            get {
                return ResourceManager.GetString("TreeMergeAll", resourceCulture);
            }
        }
        public static string TreeMergeReports {
            get {
                return ResourceManager.GetString("TreeMergeReports", resourceCulture);
            }
        }
        public static string TreeMergeToSingleCAD {
            get {
                return ResourceManager.GetString("TreeMergeToSingleCAD", resourceCulture);
            }
        }
        public static string TreeMeshData {
            get {
                return ResourceManager.GetString("TreeMeshData", resourceCulture);
            }
        }
        public static string TreeMirrorPointCloud {
            get {
                return ResourceManager.GetString("TreeMirrorPointCloud", resourceCulture);
            }
        }
        public static string TreeMirrorThis {
            get {
                return ResourceManager.GetString("TreeMirrorThis", resourceCulture);
            }
        }
        public static string TreeMoveInstrument {
            get {
                return ResourceManager.GetString("TreeMoveInstrument", resourceCulture);
            }
        }
        public static string TreePlaneOptions {
            get {
                return ResourceManager.GetString("TreePlaneOptions", resourceCulture);
            }
        }
        public static string TreePointClouds {
            get {
                return ResourceManager.GetString("TreePointClouds", resourceCulture);
            }
        }
        public static string TreePoints {
            get {
                return ResourceManager.GetString("TreePoints", resourceCulture);
            }
        }
        public static string TreePointTo {
            get {
                return ResourceManager.GetString("TreePointTo", resourceCulture);
            }
        }
        public static string TreeRelationships {
            get {
                return ResourceManager.GetString("TreeRelationships", resourceCulture);
            }
        }
        public static string TreeRemoveDatum {
            get {
                return ResourceManager.GetString("TreeRemoveDatum", resourceCulture);
            }
        }
        public static string TreeRemoveOutliers {
            get {
                return ResourceManager.GetString("TreeRemoveOutliers", resourceCulture);
            }
        }
        public static string TreeRenameAllNodes {
            get {
                return ResourceManager.GetString("TreeRenameAllNodes", resourceCulture);
            }
        }
        public static string TreeRenameSelected {
            get {
                return ResourceManager.GetString("TreeRenameSelected", resourceCulture);
            }
        }
        public static string TreeRenameThisNode {
            get {
                return ResourceManager.GetString("TreeRenameThisNode", resourceCulture);
            }
        }
        public static string TreeReports {
            get {
                return ResourceManager.GetString("TreeReports", resourceCulture);
            }
        }
        public static string TreeReportStatisticalAnalysis {
            get {
                return ResourceManager.GetString("TreeReportStatisticalAnalysis", resourceCulture);
            }
        }
        public static string TreeResetAllActiveGroups {
            get {
                return ResourceManager.GetString("TreeResetAllActiveGroups", resourceCulture);
            }
        }
        public static string TreeResetToIdentity {
            get {
                return ResourceManager.GetString("TreeResetToIdentity", resourceCulture);
            }
        }
        public static string TreeSamplePoints {
            get {
                return ResourceManager.GetString("TreeSamplePoints", resourceCulture);
            }
        }
        public static string TreeSaveAsMSExcel {
            get {
                return ResourceManager.GetString("TreeSaveAsMSExcel", resourceCulture);
            }
        }
        public static string TreeSaveAsPDF {
            get {
                return ResourceManager.GetString("TreeSaveAsPDF", resourceCulture);
            }
        }
        public static string TreeScanAll {
            get {
                return ResourceManager.GetString("TreeScanAll", resourceCulture);
            }
        }
        public static string TreeSelectAllPointsInThisPointClouds {
            get {
                return ResourceManager.GetString("TreeSelectAllPointsInThisPointClouds", resourceCulture);
            }
        }
        public static string TreeSendAllToPolyWorks {
            get {
                return ResourceManager.GetString("TreeSendAllToPolyWorks", resourceCulture);
            }
        }
        public static string TreeSendToPolyWorks {
            get {
                return ResourceManager.GetString("TreeSendToPolyWorks", resourceCulture);
            }
        }
        public static string TreeSetActive {
            get {
                return ResourceManager.GetString("TreeSetActive", resourceCulture);
            }
        }
        public static string TreeSetAsDatum {
            get {
                return ResourceManager.GetString("TreeSetAsDatum", resourceCulture);
            }
        }
        public static string TreeSetAsLADARPoint {
            get {
                return ResourceManager.GetString("TreeSetAsLADARPoint", resourceCulture);
            }
        }
        public static string TreeSetAsLaserTrackerPoint {
            get {
                return ResourceManager.GetString("TreeSetAsLaserTrackerPoint", resourceCulture);
            }
        }
        public static string TreeSetDiameterTolerance {
            get {
                return ResourceManager.GetString("TreeSetDiameterTolerance", resourceCulture);
            }
        }
        public static string TreeSetExternalOrientation {
            get {
                return ResourceManager.GetString("TreeSetExternalOrientation", resourceCulture);
            }
        }
        public static string TreeSetInternalOrientation {
            get {
                return ResourceManager.GetString("TreeSetInternalOrientation", resourceCulture);
            }
        }
        public static string TreeSetMeasured {
            get {
                return ResourceManager.GetString("TreeSetMeasured", resourceCulture);
            }
        }
        public static string TreeSetNominal {
            get {
                return ResourceManager.GetString("TreeSetNominal", resourceCulture);
            }
        }
        public static string TreeShowAll {
            get {
                return ResourceManager.GetString("TreeShowAll", resourceCulture);
            }
        }
        public static string TreeShowAllAnnotations {
            get {
                return ResourceManager.GetString("TreeShowAllAnnotations", resourceCulture);
            }
        }
        public static string TreeShowAnnotation {
            get {
                return ResourceManager.GetString("TreeShowAnnotation", resourceCulture);
            }
        }
        public static string TreeShowNormals {
            get {
                return ResourceManager.GetString("TreeShowNormals", resourceCulture);
            }
        }
        public static string TreeShowRangeInfo {
            get {
                return ResourceManager.GetString("TreeShowRangeInfo", resourceCulture);
            }
        }
        public static string TreeShowSelected {
            get {
                return ResourceManager.GetString("TreeShowSelected", resourceCulture);
            }
        }
        public static string TreeShowSelectedAnnotations {
            get {
                return ResourceManager.GetString("TreeShowSelectedAnnotations", resourceCulture);
            }
        }
        public static string TreeStartToolBallScan {
            get {
                return ResourceManager.GetString("TreeStartToolBallScan", resourceCulture);
            }
        }
        public static string TreeSub_SamplePlane {
            get {
                return ResourceManager.GetString("TreeSub-SamplePlane", resourceCulture);
            }
        }
        public static string TreeUnlinkFromNominal {
            get {
                return ResourceManager.GetString("TreeUnlinkFromNominal", resourceCulture);
            }
        }
        public static string TreeUntitledProject {
            get {
                return ResourceManager.GetString("TreeUntitledProject", resourceCulture);
            }
        }
        public static string TriggeriScan3D {
            get {
                return ResourceManager.GetString("TriggeriScan3D", resourceCulture);
            }
        }
        public static string TriggerProbe {
            get {
                return ResourceManager.GetString("TriggerProbe", resourceCulture);
            }
        }
        public static string True {
            get {
                return ResourceManager.GetString("True", resourceCulture);
            }
        }
        public static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }
        public static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }
        public static string Unit {
            get {
                return ResourceManager.GetString("Unit", resourceCulture);
            }
        }
        public static string Units {
            get {
                return ResourceManager.GetString("Units", resourceCulture);
            }
        }
        public static string Unsuccessful {
            get {
                return ResourceManager.GetString("Unsuccessful", resourceCulture);
            }
        }
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        public static string UserManual {
            get {
                return ResourceManager.GetString("UserManual", resourceCulture);
            }
        }
        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        public static string VIBGYOR {
            get {
                return ResourceManager.GetString("VIBGYOR", resourceCulture);
            }
        }
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        public static string VirtualLevelPlane {
            get {
                return ResourceManager.GetString("VirtualLevelPlane", resourceCulture);
            }
        }
        public static string Visualization {
            get {
                return ResourceManager.GetString("Visualization", resourceCulture);
            }
        }
        public static string Visualize {
            get {
                return ResourceManager.GetString("Visualize", resourceCulture);
            }
        }
        public static string VisualizeWindow {
            get {
                return ResourceManager.GetString("VisualizeWindow", resourceCulture);
            }
        }
        public static string VizClickZToUndoToExitFromBestFitAlignmentModeClickStop {
            get {
                return ResourceManager.GetString("VizClickZToUndoToExitFromBestFitAlignmentModeClickStop", resourceCulture);
            }
        }
        public static string VizErrorExtractingAllAvailableFeatures {
            get {
                return ResourceManager.GetString("VizErrorExtractingAllAvailableFeatures", resourceCulture);
            }
        }
        public static string VizFeatureExtracted {
            get {
                return ResourceManager.GetString("VizFeatureExtracted", resourceCulture);
            }
        }
        public static string VizFeaturesWereExtracted {
            get {
                return ResourceManager.GetString("VizFeaturesWereExtracted", resourceCulture);
            }
        }
        public static string VizHoverOverDesiredFeatureToDisplayAndRightClickOnTheFeatureToExtractIt {
            get {
                return ResourceManager.GetString("VizHoverOverDesiredFeatureToDisplayAndRightClickOnTheFeatureToExtractIt", resourceCulture);
            }
        }
        public static string VizMarkPointScanning {
            get {
                return ResourceManager.GetString("VizMarkPointScanning", resourceCulture);
            }
        }
    }
}
