namespace MeasurePro.Properties {
    public partial class Resources {
        
        public static string TooltipCheckToEnableTrackerTeachModeOrTrackerNormalModeTeachModeRecordsSMRResultsInASpecificPartThePartNumberMustBeGivenNormalModeUsesSMRSearching {
            get {
                return ResourceManager.GetString("TooltipCheckToEnableTrackerTeachModeOrTrackerNormalModeTeachModeRecordsSMRResultsInASpecificP" +
                        "artThePartNumberMustBeGivenNormalModeUsesSMRSearching", resourceCulture);
            }
        }
        
        public static string TooltipCheckTrackerTeach {
            get {
                return ResourceManager.GetString("TooltipCheckTrackerTeach", resourceCulture);
            }
        }
        
        public static string TooltipClearAllMarkPoints {
            get {
                return ResourceManager.GetString("TooltipClearAllMarkPoints", resourceCulture);
            }
        }
        
        public static string TooltipClearsSelection {
            get {
                return ResourceManager.GetString("TooltipClearsSelection", resourceCulture);
            }
        }
        
        public static string TooltipClickingWillNavigateToAPIsOfficialWebsite {
            get {
                return ResourceManager.GetString("TooltipClickingWillNavigateToAPIsOfficialWebsite", resourceCulture);
            }
        }
        
        public static string TooltipCollectAtLeast3SinglePointDataUsingLaserTracker {
            get {
                return ResourceManager.GetString("TooltipCollectAtLeast3SinglePointDataUsingLaserTracker", resourceCulture);
            }
        }
        
        public static string TooltipCollectAtLeast3ToolBallDataUsingLADAR {
            get {
                return ResourceManager.GetString("TooltipCollectAtLeast3ToolBallDataUsingLADAR", resourceCulture);
            }
        }
        
        public static string TooltipCollectsSingle3DPoint {
            get {
                return ResourceManager.GetString("TooltipCollectsSingle3DPoint", resourceCulture);
            }
        }
        
        public static string TooltipCollectsSingle3DPointWheneverTargetIsMoved {
            get {
                return ResourceManager.GetString("TooltipCollectsSingle3DPointWheneverTargetIsMoved", resourceCulture);
            }
        }
        
        public static string TooltipCollectsSingle6DPoint {
            get {
                return ResourceManager.GetString("TooltipCollectsSingle6DPoint", resourceCulture);
            }
        }
        
        public static string TooltipCommandsLinearRailToGoHomePositionAsDefinedInController {
            get {
                return ResourceManager.GetString("TooltipCommandsLinearRailToGoHomePositionAsDefinedInController", resourceCulture);
            }
        }
        
        public static string TooltipCompareFeaturesInRealTimeWithCADAndRecordInspectedPointsAndCorrespondingCADPoints {
            get {
                return ResourceManager.GetString("TooltipCompareFeaturesInRealTimeWithCADAndRecordInspectedPointsAndCorrespondingCADPoints", resourceCulture);
            }
        }
        
        public static string TooltipConfigurationForTheIScanSuchAsExposureResolutionLaserTypeMarkerSizeToIncludeDistanceAlarm {
            get {
                return ResourceManager.GetString("TooltipConfigurationForTheIScanSuchAsExposureResolutionLaserTypeMarkerSizeToIncludeDistanceAlar" +
                        "m", resourceCulture);
            }
        }
        
        public static string TooltipConfigurationForTheProGAGEArmSuchAsSwitchingProbeTipCalibratingProbeTipSwitchingBetweenNormalProfessionalMode {
            get {
                return ResourceManager.GetString("TooltipConfigurationForTheProGAGEArmSuchAsSwitchingProbeTipCalibratingProbeTipSwitchingBetwee" +
                        "nNormalProfessionalMode", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectI360Head {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectI360Head", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectILT {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectILT", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectIScan {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectIScan", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectIScanHandheldDevice {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectIScanHandheldDevice", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectIScanWithTracker {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectIScanWithTracker", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectLADAR {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectLADAR", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectLinearRail {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectLinearRail", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectPLC {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectPLC", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectProGAGE {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectProGAGE", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectRadian {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectRadian", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectRadianPlus {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectRadianPlus", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectRadianPro {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectRadianPro", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectRapidScan {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectRapidScan", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectRobot {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectRobot", resourceCulture);
            }
        }
        
        public static string TooltipConnectDisconnectSPC {
            get {
                return ResourceManager.GetString("TooltipConnectDisconnectSPC", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsHandheldDevicesIScanMagicIScanLite22IScanLite42IScanESystem {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsHandheldDevicesIScanMagicIScanLite22IScanLite42IScanESystem", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsI360Head {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsI360Head", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsILT {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsILT", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsIScan {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsIScan", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsIScanNimbleTS {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsIScanNimbleTS", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsLADAR {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsLADAR", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsLinearRail {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsLinearRail", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsPLC {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsPLC", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsProGAGE {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsProGAGE", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsRadian {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsRadian", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsRadianPlus {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsRadianPlus", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsRadianPro {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsRadianPro", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsRapidScan {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsRapidScan", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsRobot {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsRobot", resourceCulture);
            }
        }
        
        public static string TooltipConnectsDisconnectsSPC {
            get {
                return ResourceManager.GetString("TooltipConnectsDisconnectsSPC", resourceCulture);
            }
        }
        
        public static string TooltipConstructAFrame {
            get {
                return ResourceManager.GetString("TooltipConstructAFrame", resourceCulture);
            }
        }
        
        public static string TooltipConstructAFrameWithMatrix {
            get {
                return ResourceManager.GetString("TooltipConstructAFrameWithMatrix", resourceCulture);
            }
        }
        
        public static string TooltipConstructFeatures {
            get {
                return ResourceManager.GetString("TooltipConstructFeatures", resourceCulture);
            }
        }
        
        public static string TooltipConstructNewNominalFeaturesByInputtingDetails {
            get {
                return ResourceManager.GetString("TooltipConstructNewNominalFeaturesByInputtingDetails", resourceCulture);
            }
        }
        
        public static string TooltipConstructsAFrameByEnteringATransformationMatrix {
            get {
                return ResourceManager.GetString("TooltipConstructsAFrameByEnteringATransformationMatrix", resourceCulture);
            }
        }
        
        public static string TooltipConstructsAFrameFromExistingFeatures {
            get {
                return ResourceManager.GetString("TooltipConstructsAFrameFromExistingFeatures", resourceCulture);
            }
        }
        
        public static string TooltipCopySelectedPointsInPointClouds {
            get {
                return ResourceManager.GetString("TooltipCopySelectedPointsInPointClouds", resourceCulture);
            }
        }
        
        public static string TooltipCreateANewFeatureByProbingADesiredFeatureUsingAnyConnectedInstrument {
            get {
                return ResourceManager.GetString("TooltipCreateANewFeatureByProbingADesiredFeatureUsingAnyConnectedInstrument", resourceCulture);
            }
        }
        
        public static string TooltipCreateNewProject {
            get {
                return ResourceManager.GetString("TooltipCreateNewProject", resourceCulture);
            }
        }
        
        public static string TooltipCreatesNewNominalFeaturesByPickingAnchoringFromCAD {
            get {
                return ResourceManager.GetString("TooltipCreatesNewNominalFeaturesByPickingAnchoringFromCAD", resourceCulture);
            }
        }
        
        public static string TooltipCreatesNewPointCloudsFromSelectedPoints {
            get {
                return ResourceManager.GetString("TooltipCreatesNewPointCloudsFromSelectedPoints", resourceCulture);
            }
        }
        
        public static string TooltipCreateVirtualLevelPlane {
            get {
                return ResourceManager.GetString("TooltipCreateVirtualLevelPlane", resourceCulture);
            }
        }
        
        public static string TooltipCurrentlyActiveUnits {
            get {
                return ResourceManager.GetString("TooltipCurrentlyActiveUnits", resourceCulture);
            }
        }
        
        public static string TooltipCurrentlyActiveUnitsInMeasureProLengthAngleTemperatureCoordinateSystem {
            get {
                return ResourceManager.GetString("TooltipCurrentlyActiveUnitsInMeasureProLengthAngleTemperatureCoordinateSystem", resourceCulture);
            }
        }
        
        public static string TooltipDecidesTheEdgeBoundaryDetectionIsENABLEDDISABLED {
            get {
                return ResourceManager.GetString("TooltipDecidesTheEdgeBoundaryDetectionIsENABLEDDISABLED", resourceCulture);
            }
        }
        
        public static string TooltipDecidesTheNoiseRemovalFunctionIsENABLEDDISABLED {
            get {
                return ResourceManager.GetString("TooltipDecidesTheNoiseRemovalFunctionIsENABLEDDISABLED", resourceCulture);
            }
        }
        
        public static string TooltipDecidesTheSurfacePointsSmoothReorganizationIsENABLEDDISABLED {
            get {
                return ResourceManager.GetString("TooltipDecidesTheSurfacePointsSmoothReorganizationIsENABLEDDISABLED", resourceCulture);
            }
        }
        
        public static string TooltipDeleteAllMarkPointsInTheVisualizationObtainedFromScanningWithTheHandheldScanner {
            get {
                return ResourceManager.GetString("TooltipDeleteAllMarkPointsInTheVisualizationObtainedFromScanningWithTheHandheldScanner", resourceCulture);
            }
        }
        
        public static string TooltipDeleteSelected {
            get {
                return ResourceManager.GetString("TooltipDeleteSelected", resourceCulture);
            }
        }
        
        public static string TooltipDeletesTheSelectedPointsFromPointClouds {
            get {
                return ResourceManager.GetString("TooltipDeletesTheSelectedPointsFromPointClouds", resourceCulture);
            }
        }
        
        public static string TooltipDeleteThisFeatureTable {
            get {
                return ResourceManager.GetString("TooltipDeleteThisFeatureTable", resourceCulture);
            }
        }
        
        public static string TooltipDepthRange {
            get {
                return ResourceManager.GetString("TooltipDepthRange", resourceCulture);
            }
        }
        
        public static string TooltipDetailsAboutMeasureProVersionAndSupportedSoftwareAndHardwareVersions {
            get {
                return ResourceManager.GetString("TooltipDetailsAboutMeasureProVersionAndSupportedSoftwareAndHardwareVersions", resourceCulture);
            }
        }
        
        public static string TooltipDisplayRealTimeData {
            get {
                return ResourceManager.GetString("TooltipDisplayRealTimeData", resourceCulture);
            }
        }
        
        public static string TooltipDisplaysErrorOrInformationMessages {
            get {
                return ResourceManager.GetString("TooltipDisplaysErrorOrInformationMessages", resourceCulture);
            }
        }
        
        public static string TooltipDisplayVirtualLevelFrame {
            get {
                return ResourceManager.GetString("TooltipDisplayVirtualLevelFrame", resourceCulture);
            }
        }
        
        public static string TooltipDisplayVirtualLevelFrameDetails {
            get {
                return ResourceManager.GetString("TooltipDisplayVirtualLevelFrameDetails", resourceCulture);
            }
        }
        
        public static string TooltipDoubleClickToOpenDirectoryInExplorer {
            get {
                return ResourceManager.GetString("TooltipDoubleClickToOpenDirectoryInExplorer", resourceCulture);
            }
        }
        
        public static string TooltipDynamic6DDataCollection {
            get {
                return ResourceManager.GetString("TooltipDynamic6DDataCollection", resourceCulture);
            }
        }
        
        public static string TooltipEdgeDetectionCriteria {
            get {
                return ResourceManager.GetString("TooltipEdgeDetectionCriteria", resourceCulture);
            }
        }
        
        public static string TooltipEdgeSelectionCriteria {
            get {
                return ResourceManager.GetString("TooltipEdgeSelectionCriteria", resourceCulture);
            }
        }
        
        public static string TooltipEditTheAnnotationTemplatesForDifferentTreeItems {
            get {
                return ResourceManager.GetString("TooltipEditTheAnnotationTemplatesForDifferentTreeItems", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableDataDraggingControlY {
            get {
                return ResourceManager.GetString("TooltipEnableDisableDataDraggingControlY", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableMoveCAD {
            get {
                return ResourceManager.GetString("TooltipEnableDisableMoveCAD", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableOfflineSimulation {
            get {
                return ResourceManager.GetString("TooltipEnableDisableOfflineSimulation", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisablePointCloudSelectionModes {
            get {
                return ResourceManager.GetString("TooltipEnableDisablePointCloudSelectionModes", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisablePointCloudSelectionModesBrushAndRectangle {
            get {
                return ResourceManager.GetString("TooltipEnableDisablePointCloudSelectionModesBrushAndRectangle", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisablesCADMovementMode {
            get {
                return ResourceManager.GetString("TooltipEnableDisablesCADMovementMode", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableSinglePointModeProbing {
            get {
                return ResourceManager.GetString("TooltipEnableDisableSinglePointModeProbing", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableSingleSMRStrategy {
            get {
                return ResourceManager.GetString("TooltipEnableDisableSingleSMRStrategy", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisablesWireframeViewForCADs {
            get {
                return ResourceManager.GetString("TooltipEnableDisablesWireframeViewForCADs", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableTrackerTeachMode {
            get {
                return ResourceManager.GetString("TooltipEnableDisableTrackerTeachMode", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableUser {
            get {
                return ResourceManager.GetString("TooltipEnableDisableUser", resourceCulture);
            }
        }
        
        public static string TooltipEnableDisableWireframe {
            get {
                return ResourceManager.GetString("TooltipEnableDisableWireframe", resourceCulture);
            }
        }
        
        public static string TooltipEnablesDisablesSelectionModeAndProvidesDifferentSelectionModeTypes {
            get {
                return ResourceManager.GetString("TooltipEnablesDisablesSelectionModeAndProvidesDifferentSelectionModeTypes", resourceCulture);
            }
        }
        
        public static string TooltipEnablesDisablesSinglePointModeProbing {
            get {
                return ResourceManager.GetString("TooltipEnablesDisablesSinglePointModeProbing", resourceCulture);
            }
        }
        
        public static string TooltipEnablesDisablesUserBasedOnLinearType {
            get {
                return ResourceManager.GetString("TooltipEnablesDisablesUserBasedOnLinearType", resourceCulture);
            }
        }
        
        public static string TooltipEnablesOptionToSelectAFeatureAnnotationToDragAndMoveToDesiredLocation {
            get {
                return ResourceManager.GetString("TooltipEnablesOptionToSelectAFeatureAnnotationToDragAndMoveToDesiredLocation", resourceCulture);
            }
        }
        
        public static string TooltipEnablesOrDisablesDetailedLogsWillAffectPerformance {
            get {
                return ResourceManager.GetString("TooltipEnablesOrDisablesDetailedLogsWillAffectPerformance", resourceCulture);
            }
        }
        
        public static string TooltipEnablesOrDisablesTheBoundaryDetection {
            get {
                return ResourceManager.GetString("TooltipEnablesOrDisablesTheBoundaryDetection", resourceCulture);
            }
        }
        
        public static string TooltipEntersExitsScanningMarkersModeForIScanHandheldDeviceScansReflectiveCircleMarkersPressThePlayPauseButtonOnTheDeviceToToggleDataCollection {
            get {
                return ResourceManager.GetString("TooltipEntersExitsScanningMarkersModeForIScanHandheldDeviceScansReflectiveCircleMarkersPressTh" +
                        "ePlayPauseButtonOnTheDeviceToToggleDataCollection", resourceCulture);
            }
        }
        
        public static string TooltipEntersExitsScanningModeForIScanHandheldDevice {
            get {
                return ResourceManager.GetString("TooltipEntersExitsScanningModeForIScanHandheldDevice", resourceCulture);
            }
        }
        
        public static string TooltipEntersExitsScanningModeForProGAGEPressTheButtonsOnTheArmToToggleDataCollection {
            get {
                return ResourceManager.GetString("TooltipEntersExitsScanningModeForProGAGEPressTheButtonsOnTheArmToToggleDataCollection", resourceCulture);
            }
        }
        
        public static string TooltipEntersExitsScanningWithLaserModeForIScanHandheldDevicePressThePlayPauseButtonOnTheDeviceToToggleDataCollection {
            get {
                return ResourceManager.GetString("TooltipEntersExitsScanningWithLaserModeForIScanHandheldDevicePressThePlayPauseButtonOnTheDevic" +
                        "eToToggleDataCollection", resourceCulture);
            }
        }
        
        public static string TooltipEntersExitsScanningWithLaserModeForIScanTrackerDevicePressThePlayPauseButtonOnTheDeviceToToggleDataCollection {
            get {
                return ResourceManager.GetString("TooltipEntersExitsScanningWithLaserModeForIScanTrackerDevicePressThePlayPauseButtonOnTheDevice" +
                        "ToToggleDataCollection", resourceCulture);
            }
        }
        
        public static string TooltipExitCurrentMode {
            get {
                return ResourceManager.GetString("TooltipExitCurrentMode", resourceCulture);
            }
        }
        
        public static string TooltipExitMeasurePro {
            get {
                return ResourceManager.GetString("TooltipExitMeasurePro", resourceCulture);
            }
        }
        
        public static string TooltipExitMeasureProByDisconnectingConnectedDevices {
            get {
                return ResourceManager.GetString("TooltipExitMeasureProByDisconnectingConnectedDevices", resourceCulture);
            }
        }
        
        public static string TooltipExtractFeaturesFromPointClouds {
            get {
                return ResourceManager.GetString("TooltipExtractFeaturesFromPointClouds", resourceCulture);
            }
        }
        
        public static string TooltipExtractFeaturesFromPointCloudsBySelectingDesiredAreaAndFittingIt {
            get {
                return ResourceManager.GetString("TooltipExtractFeaturesFromPointCloudsBySelectingDesiredAreaAndFittingIt", resourceCulture);
            }
        }
        
        public static string TooltipFitViewInTheVisualizeWindow {
            get {
                return ResourceManager.GetString("TooltipFitViewInTheVisualizeWindow", resourceCulture);
            }
        }
        
        public static string TooltipFlipFrontSightBackSight {
            get {
                return ResourceManager.GetString("TooltipFlipFrontSightBackSight", resourceCulture);
            }
        }
        
        public static string TooltipGenerateContourPathFromCAD {
            get {
                return ResourceManager.GetString("TooltipGenerateContourPathFromCAD", resourceCulture);
            }
        }
        
        public static string TooltipGenerateMeasureProSupportFile {
            get {
                return ResourceManager.GetString("TooltipGenerateMeasureProSupportFile", resourceCulture);
            }
        }
        
        public static string TooltipGeneratesContourPathFromCADAfterAlignment {
            get {
                return ResourceManager.GetString("TooltipGeneratesContourPathFromCADAfterAlignment", resourceCulture);
            }
        }
        
        public static string TooltipGeneratesMeasureProSupportFileAndOpensDirectoryContainingTheFileTheFileShouldBeSentToAPI {
            get {
                return ResourceManager.GetString("TooltipGeneratesMeasureProSupportFileAndOpensDirectoryContainingTheFileTheFileShouldBeSentToAP" +
                        "I", resourceCulture);
            }
        }
        
        public static string TooltipGetJointsPosition {
            get {
                return ResourceManager.GetString("TooltipGetJointsPosition", resourceCulture);
            }
        }
        
        public static string TooltipGetRobotRotationAngles {
            get {
                return ResourceManager.GetString("TooltipGetRobotRotationAngles", resourceCulture);
            }
        }
        
        public static string TooltipGetRotationAngles {
            get {
                return ResourceManager.GetString("TooltipGetRotationAngles", resourceCulture);
            }
        }
        
        public static string TooltipGetSinglePoint {
            get {
                return ResourceManager.GetString("TooltipGetSinglePoint", resourceCulture);
            }
        }
        
        public static string TooltipGetsRobotJointsPosition {
            get {
                return ResourceManager.GetString("TooltipGetsRobotJointsPosition", resourceCulture);
            }
        }
        
        public static string TooltipGetsRobotWorldFrame {
            get {
                return ResourceManager.GetString("TooltipGetsRobotWorldFrame", resourceCulture);
            }
        }
        
        public static string TooltipGetStablePoint {
            get {
                return ResourceManager.GetString("TooltipGetStablePoint", resourceCulture);
            }
        }
        
        public static string TooltipGetWorldFrame {
            get {
                return ResourceManager.GetString("TooltipGetWorldFrame", resourceCulture);
            }
        }
        
        public static string TooltipGimbalGoBackToPreviousLocationAfterHome {
            get {
                return ResourceManager.GetString("TooltipGimbalGoBackToPreviousLocationAfterHome", resourceCulture);
            }
        }
        
        public static string TooltipGoToBirdBath {
            get {
                return ResourceManager.GetString("TooltipGoToBirdBath", resourceCulture);
            }
        }
        
        public static string TooltipGoToLinearRailHomePosition {
            get {
                return ResourceManager.GetString("TooltipGoToLinearRailHomePosition", resourceCulture);
            }
        }
        
        public static string TooltipGoToRobotHomePosition {
            get {
                return ResourceManager.GetString("TooltipGoToRobotHomePosition", resourceCulture);
            }
        }
        
        public static string TooltipGPUCalculation {
            get {
                return ResourceManager.GetString("TooltipGPUCalculation", resourceCulture);
            }
        }
        
        public static string TooltipHoldLeftCtrlAndClickAnyOfTheRecentFilesToShowInExplorer {
            get {
                return ResourceManager.GetString("TooltipHoldLeftCtrlAndClickAnyOfTheRecentFilesToShowInExplorer", resourceCulture);
            }
        }
        
        public static string TooltipIfNoneChosenFrameWillBeAddedToCurrentActiveDevicePosition {
            get {
                return ResourceManager.GetString("TooltipIfNoneChosenFrameWillBeAddedToCurrentActiveDevicePosition", resourceCulture);
            }
        }
        
        public static string TooltipIfNotCheckedOnlyTheSelectedMeasuredPointsWillBeUsedForFitting {
            get {
                return ResourceManager.GetString("TooltipIfNotCheckedOnlyTheSelectedMeasuredPointsWillBeUsedForFitting", resourceCulture);
            }
        }
        
        public static string TooltipILTConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipILTConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipImportAllData {
            get {
                return ResourceManager.GetString("TooltipImportAllData", resourceCulture);
            }
        }
        
        public static string TooltipInspectFeaturesWithCADAndRecordPoints {
            get {
                return ResourceManager.GetString("TooltipInspectFeaturesWithCADAndRecordPoints", resourceCulture);
            }
        }
        
        public static string TooltipInTrackerTeachingModeChangeThePartIDOfTheCurrentTrackerMeasurementInAutoMeasureThePartIDWillBeSetAutomatically {
            get {
                return ResourceManager.GetString("TooltipInTrackerTeachingModeChangeThePartIDOfTheCurrentTrackerMeasurementInAutoMeasureThePartI" +
                        "DWillBeSetAutomatically", resourceCulture);
            }
        }
        
        public static string TooltipInTrackerTeachModeResetTeachIndicatesTheEndOfATeachingPartAfterTheResetTrackerTeachModeNeedsThePartNumberInputInTheNextTrackerMeasurement {
            get {
                return ResourceManager.GetString("TooltipInTrackerTeachModeResetTeachIndicatesTheEndOfATeachingPartAfterTheResetTrackerTeachMod" +
                        "eNeedsThePartNumberInputInTheNextTrackerMeasurement", resourceCulture);
            }
        }
        
        public static string TooltipIScanDeviceConfiguration {
            get {
                return ResourceManager.GetString("TooltipIScanDeviceConfiguration", resourceCulture);
            }
        }
        
        public static string TooltipJogRadianAndAccessories {
            get {
                return ResourceManager.GetString("TooltipJogRadianAndAccessories", resourceCulture);
            }
        }
        
        public static string TooltipLADARConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipLADARConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipLADARWithI360ConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipLADARWithI360ConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipLinearRailConnectionStatus {
            get {
                return ResourceManager.GetString("TooltipLinearRailConnectionStatus", resourceCulture);
            }
        }
        
        public static string TooltipLoadFileRobotPath {
            get {
                return ResourceManager.GetString("TooltipLoadFileRobotPath", resourceCulture);
            }
        }
        
        public static string TooltipLoadMeasureProScript {
            get {
                return ResourceManager.GetString("TooltipLoadMeasureProScript", resourceCulture);
            }
        }
        
        public static string TooltipLoadsPreviouslySavedMeasureProScriptFromFile {
            get {
                return ResourceManager.GetString("TooltipLoadsPreviouslySavedMeasureProScriptFromFile", resourceCulture);
            }
        }
        
        public static string TooltipLoadsRobotOfflineProgramInControllerOrMeasureProTaughtPositionsFile {
            get {
                return ResourceManager.GetString("TooltipLoadsRobotOfflineProgramInControllerOrMeasureProTaughtPositionsFile", resourceCulture);
            }
        }
        
        public static string TooltipMaximumDepth {
            get {
                return ResourceManager.GetString("TooltipMaximumDepth", resourceCulture);
            }
        }
        
        public static string TooltipMeasureProLicense {
            get {
                return ResourceManager.GetString("TooltipMeasureProLicense", resourceCulture);
            }
        }
        
        public static string TooltipMeasureProShortcuts {
            get {
                return ResourceManager.GetString("TooltipMeasureProShortcuts", resourceCulture);
            }
        }
        
        public static string TooltipMinimizesMainUIAndOpensACompactUIWithMinimalDetailsAndNo3DVisualizer {
            get {
                return ResourceManager.GetString("TooltipMinimizesMainUIAndOpensACompactUIWithMinimalDetailsAndNo3DVisualizer", resourceCulture);
            }
        }
        
        public static string TooltipMultipleOptionsRelatedToVirtualLevel {
            get {
                return ResourceManager.GetString("TooltipMultipleOptionsRelatedToVirtualLevel", resourceCulture);
            }
        }
        
        public static string TooltipMultiSMRMeasurement {
            get {
                return ResourceManager.GetString("TooltipMultiSMRMeasurement", resourceCulture);
            }
        }
        
        public static string TooltipMutesOrUnmutesSoundsFromMeasurePro {
            get {
                return ResourceManager.GetString("TooltipMutesOrUnmutesSoundsFromMeasurePro", resourceCulture);
            }
        }
        
        public static string TooltipNewPartGuide {
            get {
                return ResourceManager.GetString("TooltipNewPartGuide", resourceCulture);
            }
        }
        
        public static string TooltipNoiseRemoval {
            get {
                return ResourceManager.GetString("TooltipNoiseRemoval", resourceCulture);
            }
        }
        
        public static string TooltipNoticeOnlyHighEndGPUCanRunTheFASTESTSetting {
            get {
                return ResourceManager.GetString("TooltipNoticeOnlyHighEndGPUCanRunTheFASTESTSetting", resourceCulture);
            }
        }
        
        public static string TooltipOpenDiagnosticWindow {
            get {
                return ResourceManager.GetString("TooltipOpenDiagnosticWindow", resourceCulture);
            }
        }
        
        public static string TooltipOpenI360HeadSettings {
            get {
                return ResourceManager.GetString("TooltipOpenI360HeadSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenIScanIFCWindow {
            get {
                return ResourceManager.GetString("TooltipOpenIScanIFCWindow", resourceCulture);
            }
        }
        
        public static string TooltipOpenIxteVio {
            get {
                return ResourceManager.GetString("TooltipOpenIxteVio", resourceCulture);
            }
        }
        
        public static string TooltipOpenLADARSettings {
            get {
                return ResourceManager.GetString("TooltipOpenLADARSettings", resourceCulture);
            }
        }
        
        public static string TooltipOpenLinearRailSettings {
            get {
                return ResourceManager.GetString("TooltipOpenLinearRailSettings", resourceCulture);
            }
        }
    }
}
