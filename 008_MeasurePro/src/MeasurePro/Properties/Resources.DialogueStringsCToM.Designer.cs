namespace MeasurePro.Properties {
    public partial class Resources {
        
        public static string DialogueConfirmRobotPath {
            get {
                return ResourceManager.GetString("DialogueConfirmRobotPath", resourceCulture);
            }
        }
        
        public static string DialogueConnectedDeviceInformation {
            get {
                return ResourceManager.GetString("DialogueConnectedDeviceInformation", resourceCulture);
            }
        }
        
        public static string DialogueConstruct3 {
            get {
                return ResourceManager.GetString("DialogueConstruct3", resourceCulture);
            }
        }
        
        public static string DialogueContinuousDistance {
            get {
                return ResourceManager.GetString("DialogueContinuousDistance", resourceCulture);
            }
        }
        
        public static string DialogueContinuousTime {
            get {
                return ResourceManager.GetString("DialogueContinuousTime", resourceCulture);
            }
        }
        
        public static string DialogueControlLeftClickOnTheProjectNameOnTree {
            get {
                return ResourceManager.GetString("DialogueControlLeftClickOnTheProjectNameOnTree", resourceCulture);
            }
        }
        
        public static string DialogueControlW {
            get {
                return ResourceManager.GetString("DialogueControlW", resourceCulture);
            }
        }
        
        public static string DialogueControlY {
            get {
                return ResourceManager.GetString("DialogueControlY", resourceCulture);
            }
        }
        
        public static string DialogueConvertToTopFrame {
            get {
                return ResourceManager.GetString("DialogueConvertToTopFrame", resourceCulture);
            }
        }
        
        public static string DialogueCoordinateName {
            get {
                return ResourceManager.GetString("DialogueCoordinateName", resourceCulture);
            }
        }
        
        public static string DialogueCopyMatrix {
            get {
                return ResourceManager.GetString("DialogueCopyMatrix", resourceCulture);
            }
        }
        
        public static string DialogueCopyright {
            get {
                return ResourceManager.GetString("DialogueCopyright", resourceCulture);
            }
        }
        
        public static string DialogueCreateANewFeature {
            get {
                return ResourceManager.GetString("DialogueCreateANewFeature", resourceCulture);
            }
        }
        
        public static string DialogueCreateANewPointCloud {
            get {
                return ResourceManager.GetString("DialogueCreateANewPointCloud", resourceCulture);
            }
        }
        
        public static string DialogueCreateNewFrame {
            get {
                return ResourceManager.GetString("DialogueCreateNewFrame", resourceCulture);
            }
        }
        
        public static string DialogueCredentials {
            get {
                return ResourceManager.GetString("DialogueCredentials", resourceCulture);
            }
        }
        
        public static string DialogueCustomDeviation {
            get {
                return ResourceManager.GetString("DialogueCustomDeviation", resourceCulture);
            }
        }
        
        public static string DialogueDataCollectedWaitingForMove {
            get {
                return ResourceManager.GetString("DialogueDataCollectedWaitingForMove", resourceCulture);
            }
        }
        
        public static string DialogueDataCount {
            get {
                return ResourceManager.GetString("DialogueDataCount", resourceCulture);
            }
        }
        
        public static string DialogueDataTree {
            get {
                return ResourceManager.GetString("DialogueDataTree", resourceCulture);
            }
        }
        
        public static string DialogueDebugDump {
            get {
                return ResourceManager.GetString("DialogueDebugDump", resourceCulture);
            }
        }
        
        public static string DialogueDefaultIP1921681 {
            get {
                return ResourceManager.GetString("DialogueDefaultIP1921681", resourceCulture);
            }
        }
        
        public static string DialogueDefaultMeasurementTime {
            get {
                return ResourceManager.GetString("DialogueDefaultMeasurementTime", resourceCulture);
            }
        }
        
        public static string DialogueDefaultParams {
            get {
                return ResourceManager.GetString("DialogueDefaultParams", resourceCulture);
            }
        }
        
        public static string DialogueDefaultPathForScripts {
            get {
                return ResourceManager.GetString("DialogueDefaultPathForScripts", resourceCulture);
            }
        }
        
        public static string DialogueDefineFeatureProfile {
            get {
                return ResourceManager.GetString("DialogueDefineFeatureProfile", resourceCulture);
            }
        }
        
        public static string DialogueDeleteExistingFeatureProfile {
            get {
                return ResourceManager.GetString("DialogueDeleteExistingFeatureProfile", resourceCulture);
            }
        }
        
        public static string DialogueDeleteFeatureProfiles {
            get {
                return ResourceManager.GetString("DialogueDeleteFeatureProfiles", resourceCulture);
            }
        }
        
        public static string DialogueDeleteRow {
            get {
                return ResourceManager.GetString("DialogueDeleteRow", resourceCulture);
            }
        }
        
        public static string DialogueDeleteSelectedPointclouds {
            get {
                return ResourceManager.GetString("DialogueDeleteSelectedPointclouds", resourceCulture);
            }
        }
        
        public static string DialogueDeleteTreeItemAndItsData {
            get {
                return ResourceManager.GetString("DialogueDeleteTreeItemAndItsData", resourceCulture);
            }
        }
        
        public static string DialogueDepthOfFieldOverlap {
            get {
                return ResourceManager.GetString("DialogueDepthOfFieldOverlap", resourceCulture);
            }
        }
        
        public static string DialogueDepthOfFieldRatio {
            get {
                return ResourceManager.GetString("DialogueDepthOfFieldRatio", resourceCulture);
            }
        }
        
        public static string DialogueDetectCircle {
            get {
                return ResourceManager.GetString("DialogueDetectCircle", resourceCulture);
            }
        }
        
        public static string DialogueDeviation {
            get {
                return ResourceManager.GetString("DialogueDeviation", resourceCulture);
            }
        }
        
        public static string DialogueDeviationThreshold {
            get {
                return ResourceManager.GetString("DialogueDeviationThreshold", resourceCulture);
            }
        }
        
        public static string DialogueDeviceInformation {
            get {
                return ResourceManager.GetString("DialogueDeviceInformation", resourceCulture);
            }
        }
        
        public static string DialogueDeviceIP {
            get {
                return ResourceManager.GetString("DialogueDeviceIP", resourceCulture);
            }
        }
        
        public static string DialogueDeviceModel {
            get {
                return ResourceManager.GetString("DialogueDeviceModel", resourceCulture);
            }
        }
        
        public static string DialogueDevicePositionName {
            get {
                return ResourceManager.GetString("DialogueDevicePositionName", resourceCulture);
            }
        }
        
        public static string DialogueDevicesConnection {
            get {
                return ResourceManager.GetString("DialogueDevicesConnection", resourceCulture);
            }
        }
        
        public static string DialogueDeviceTemperature {
            get {
                return ResourceManager.GetString("DialogueDeviceTemperature", resourceCulture);
            }
        }
        
        public static string DialogueDigitzerFirmwareVersion {
            get {
                return ResourceManager.GetString("DialogueDigitzerFirmwareVersion", resourceCulture);
            }
        }
        
        public static string DialogueDisableAOI {
            get {
                return ResourceManager.GetString("DialogueDisableAOI", resourceCulture);
            }
        }
        
        public static string DialogueDisableSmooth {
            get {
                return ResourceManager.GetString("DialogueDisableSmooth", resourceCulture);
            }
        }
        
        public static string DialogueDisconnectMidLines {
            get {
                return ResourceManager.GetString("DialogueDisconnectMidLines", resourceCulture);
            }
        }
        
        public static string DialogueDisplayAOI {
            get {
                return ResourceManager.GetString("DialogueDisplayAOI", resourceCulture);
            }
        }
        
        public static string DialogueDisplayDetailsOfFeaturesPointclouds {
            get {
                return ResourceManager.GetString("DialogueDisplayDetailsOfFeaturesPointclouds", resourceCulture);
            }
        }
        
        public static string DialogueDisplayImage {
            get {
                return ResourceManager.GetString("DialogueDisplayImage", resourceCulture);
            }
        }
        
        public static string DialogueDisplayName {
            get {
                return ResourceManager.GetString("DialogueDisplayName", resourceCulture);
            }
        }
        
        public static string DialogueDistanceA {
            get {
                return ResourceManager.GetString("DialogueDistanceA", resourceCulture);
            }
        }
        
        public static string DialogueDistanceAlarm {
            get {
                return ResourceManager.GetString("DialogueDistanceAlarm", resourceCulture);
            }
        }
        
        public static string DialogueDistanceB {
            get {
                return ResourceManager.GetString("DialogueDistanceB", resourceCulture);
            }
        }
        
        public static string DialogueDMag {
            get {
                return ResourceManager.GetString("DialogueDMag", resourceCulture);
            }
        }
        
        public static string DialogueDOFSelection {
            get {
                return ResourceManager.GetString("DialogueDOFSelection", resourceCulture);
            }
        }
        
        public static string DialogueDoThisForAllItems {
            get {
                return ResourceManager.GetString("DialogueDoThisForAllItems", resourceCulture);
            }
        }
        
        public static string DialogueDoubleClickLeftMouseButtonOnTheCAD {
            get {
                return ResourceManager.GetString("DialogueDoubleClickLeftMouseButtonOnTheCAD", resourceCulture);
            }
        }
        
        public static string DialogueDoubleClickOnTheTreeNode {
            get {
                return ResourceManager.GetString("DialogueDoubleClickOnTheTreeNode", resourceCulture);
            }
        }
        
        public static string DialogueDoubleWindowSize {
            get {
                return ResourceManager.GetString("DialogueDoubleWindowSize", resourceCulture);
            }
        }
        
        public static string DialogueDragAndMoveFeatureAnnotation {
            get {
                return ResourceManager.GetString("DialogueDragAndMoveFeatureAnnotation", resourceCulture);
            }
        }
        
        public static string DialogueDumpDisp {
            get {
                return ResourceManager.GetString("DialogueDumpDisp", resourceCulture);
            }
        }
        
        public static string DialogueDX {
            get {
                return ResourceManager.GetString("DialogueDX", resourceCulture);
            }
        }
        
        public static string DialogueDY {
            get {
                return ResourceManager.GetString("DialogueDY", resourceCulture);
            }
        }
        
        public static string DialogueDynamicSMRSpatialCriteria {
            get {
                return ResourceManager.GetString("DialogueDynamicSMRSpatialCriteria", resourceCulture);
            }
        }
        
        public static string DialogueDynamicSMRTemporalCriteria {
            get {
                return ResourceManager.GetString("DialogueDynamicSMRTemporalCriteria", resourceCulture);
            }
        }
        
        public static string DialogueDZ {
            get {
                return ResourceManager.GetString("DialogueDZ", resourceCulture);
            }
        }
        
        public static string DialogueEachPointInDifferentFile {
            get {
                return ResourceManager.GetString("DialogueEachPointInDifferentFile", resourceCulture);
            }
        }
        
        public static string DialogueEdgeDetectionThreshold {
            get {
                return ResourceManager.GetString("DialogueEdgeDetectionThreshold", resourceCulture);
            }
        }
        
        public static string DialogueEdgeRatio {
            get {
                return ResourceManager.GetString("DialogueEdgeRatio", resourceCulture);
            }
        }
        
        public static string DialogueEditable {
            get {
                return ResourceManager.GetString("DialogueEditable", resourceCulture);
            }
        }
        
        public static string DialogueEnableAOI {
            get {
                return ResourceManager.GetString("DialogueEnableAOI", resourceCulture);
            }
        }
        
        public static string DialogueEnableDisableAreaFilter {
            get {
                return ResourceManager.GetString("DialogueEnableDisableAreaFilter", resourceCulture);
            }
        }
        
        public static string DialogueEnableDisableCADMove {
            get {
                return ResourceManager.GetString("DialogueEnableDisableCADMove", resourceCulture);
            }
        }
        
        public static string DialogueEnableDisableSelectionMode {
            get {
                return ResourceManager.GetString("DialogueEnableDisableSelectionMode", resourceCulture);
            }
        }
        
        public static string DialogueEnableEditing {
            get {
                return ResourceManager.GetString("DialogueEnableEditing", resourceCulture);
            }
        }
        
        public static string DialogueEnableIScan3DCameraManualExposure {
            get {
                return ResourceManager.GetString("DialogueEnableIScan3DCameraManualExposure", resourceCulture);
            }
        }
        
        public static string DialogueEnableSmooth {
            get {
                return ResourceManager.GetString("DialogueEnableSmooth", resourceCulture);
            }
        }
        
        public static string DialogueEnd {
            get {
                return ResourceManager.GetString("DialogueEnd", resourceCulture);
            }
        }
        
        public static string DialogueEnterPartID {
            get {
                return ResourceManager.GetString("DialogueEnterPartID", resourceCulture);
            }
        }
        
        public static string DialogueEsc {
            get {
                return ResourceManager.GetString("DialogueEsc", resourceCulture);
            }
        }
        
        public static string DialogueExistingData {
            get {
                return ResourceManager.GetString("DialogueExistingData", resourceCulture);
            }
        }
        
        public static string DialogueExportInThisFrame {
            get {
                return ResourceManager.GetString("DialogueExportInThisFrame", resourceCulture);
            }
        }
        
        public static string DialogueExposureScale {
            get {
                return ResourceManager.GetString("DialogueExposureScale", resourceCulture);
            }
        }
        
        public static string DialogueExposureTime {
            get {
                return ResourceManager.GetString("DialogueExposureTime", resourceCulture);
            }
        }
        
        public static string DialogueExtensionTubeSelectAFileAndReplaceALLSMRRS {
            get {
                return ResourceManager.GetString("DialogueExtensionTubeSelectAFileAndReplaceALLSMRRS", resourceCulture);
            }
        }
        
        public static string DialogueF2OnSelectedNode {
            get {
                return ResourceManager.GetString("DialogueF2OnSelectedNode", resourceCulture);
            }
        }
        
        public static string DialogueFast {
            get {
                return ResourceManager.GetString("DialogueFast", resourceCulture);
            }
        }
        
        public static string DialogueFast15 {
            get {
                return ResourceManager.GetString("DialogueFast15", resourceCulture);
            }
        }
        
        public static string DialogueFeatureAlignmentTooltip {
            get {
                return ResourceManager.GetString("DialogueFeatureAlignmentTooltip", resourceCulture);
            }
        }
        
        public static string DialogueFeatureList {
            get {
                return ResourceManager.GetString("DialogueFeatureList", resourceCulture);
            }
        }
        
        public static string DialogueFeatureProfileComments {
            get {
                return ResourceManager.GetString("DialogueFeatureProfileComments", resourceCulture);
            }
        }
        
        public static string DialogueFeatureProfileName {
            get {
                return ResourceManager.GetString("DialogueFeatureProfileName", resourceCulture);
            }
        }
        
        public static string DialogueFeatureProperties {
            get {
                return ResourceManager.GetString("DialogueFeatureProperties", resourceCulture);
            }
        }
        
        public static string DialogueFeatures {
            get {
                return ResourceManager.GetString("DialogueFeatures", resourceCulture);
            }
        }
        
        public static string DialogueFeatureSettings {
            get {
                return ResourceManager.GetString("DialogueFeatureSettings", resourceCulture);
            }
        }
        
        public static string DialogueFeaturesToBeExported {
            get {
                return ResourceManager.GetString("DialogueFeaturesToBeExported", resourceCulture);
            }
        }
        
        public static string DialogueFileExtension {
            get {
                return ResourceManager.GetString("DialogueFileExtension", resourceCulture);
            }
        }
        
        public static string DialogueFillHole {
            get {
                return ResourceManager.GetString("DialogueFillHole", resourceCulture);
            }
        }
        
        public static string DialogueFilteringSlider {
            get {
                return ResourceManager.GetString("DialogueFilteringSlider", resourceCulture);
            }
        }
        
        public static string DialogueFinished {
            get {
                return ResourceManager.GetString("DialogueFinished", resourceCulture);
            }
        }
        
        public static string DialogueFirmwareVersion {
            get {
                return ResourceManager.GetString("DialogueFirmwareVersion", resourceCulture);
            }
        }
        
        public static string DialogueFittingType {
            get {
                return ResourceManager.GetString("DialogueFittingType", resourceCulture);
            }
        }
        
        public static string DialogueFitViewWithEverythingInVisualization {
            get {
                return ResourceManager.GetString("DialogueFitViewWithEverythingInVisualization", resourceCulture);
            }
        }
        
        public static string DialogueFixed {
            get {
                return ResourceManager.GetString("DialogueFixed", resourceCulture);
            }
        }
        
        public static string DialogueFlashlight {
            get {
                return ResourceManager.GetString("DialogueFlashlight", resourceCulture);
            }
        }
        
        public static string DialogueFormErrorTolerance {
            get {
                return ResourceManager.GetString("DialogueFormErrorTolerance", resourceCulture);
            }
        }
        
        public static string DialogueFrameSizeDecrease {
            get {
                return ResourceManager.GetString("DialogueFrameSizeDecrease", resourceCulture);
            }
        }
        
        public static string DialogueFrameSizeIncrease {
            get {
                return ResourceManager.GetString("DialogueFrameSizeIncrease", resourceCulture);
            }
        }
        
        public static string DialogueFurthest0 {
            get {
                return ResourceManager.GetString("DialogueFurthest0", resourceCulture);
            }
        }
        
        public static string DialogueGeneralCircles {
            get {
                return ResourceManager.GetString("DialogueGeneralCircles", resourceCulture);
            }
        }
        
        public static string DialogueGeneralSettings {
            get {
                return ResourceManager.GetString("DialogueGeneralSettings", resourceCulture);
            }
        }
        
        public static string DialogueGenerateBoundary {
            get {
                return ResourceManager.GetString("DialogueGenerateBoundary", resourceCulture);
            }
        }
        
        public static string DialogueGPUDeviceInfo {
            get {
                return ResourceManager.GetString("DialogueGPUDeviceInfo", resourceCulture);
            }
        }
        
        public static string DialogueGxGyGradientDenoise {
            get {
                return ResourceManager.GetString("DialogueGxGyGradientDenoise", resourceCulture);
            }
        }
        
        public static string DialogueHideShowAnnotations {
            get {
                return ResourceManager.GetString("DialogueHideShowAnnotations", resourceCulture);
            }
        }
        
        public static string DialogueHideShowScannablePartOfCADAfterAlignment {
            get {
                return ResourceManager.GetString("DialogueHideShowScannablePartOfCADAfterAlignment", resourceCulture);
            }
        }
        
        public static string DialogueHigh10 {
            get {
                return ResourceManager.GetString("DialogueHigh10", resourceCulture);
            }
        }
        
        public static string DialogueHighExposure {
            get {
                return ResourceManager.GetString("DialogueHighExposure", resourceCulture);
            }
        }
        
        public static string DialogueHoldDownMouseMiddleBUttonAndDrag {
            get {
                return ResourceManager.GetString("DialogueHoldDownMouseMiddleBUttonAndDrag", resourceCulture);
            }
        }
        
        public static string DialogueHoldLeftControlLeftClickAnyOfTheRecentFiles {
            get {
                return ResourceManager.GetString("DialogueHoldLeftControlLeftClickAnyOfTheRecentFiles", resourceCulture);
            }
        }
        
        public static string DialogueHoldShiftMouseLeftClick {
            get {
                return ResourceManager.GetString("DialogueHoldShiftMouseLeftClick", resourceCulture);
            }
        }
        
        public static string DialogueHoleEnhance {
            get {
                return ResourceManager.GetString("DialogueHoleEnhance", resourceCulture);
            }
        }
        
        public static string DialogueHorizontal {
            get {
                return ResourceManager.GetString("DialogueHorizontal", resourceCulture);
            }
        }
        
        public static string DialogueHorizontalLength {
            get {
                return ResourceManager.GetString("DialogueHorizontalLength", resourceCulture);
            }
        }
        
        public static string DialogueHumidity {
            get {
                return ResourceManager.GetString("DialogueHumidity", resourceCulture);
            }
        }
        
        public static string DialogueIdle {
            get {
                return ResourceManager.GetString("DialogueIdle", resourceCulture);
            }
        }
        
        public static string DialogueImageHeight {
            get {
                return ResourceManager.GetString("DialogueImageHeight", resourceCulture);
            }
        }
        
        public static string DialogueImageWidth {
            get {
                return ResourceManager.GetString("DialogueImageWidth", resourceCulture);
            }
        }
        
        public static string DialogueImportFormat {
            get {
                return ResourceManager.GetString("DialogueImportFormat", resourceCulture);
            }
        }
        
        public static string DialogueIndexSearch {
            get {
                return ResourceManager.GetString("DialogueIndexSearch", resourceCulture);
            }
        }
        
        public static string DialogueInner4 {
            get {
                return ResourceManager.GetString("DialogueInner4", resourceCulture);
            }
        }
        
        public static string DialogueInstrumentType {
            get {
                return ResourceManager.GetString("DialogueInstrumentType", resourceCulture);
            }
        }
        
        public static string DialogueIntensityAggrateThreshold {
            get {
                return ResourceManager.GetString("DialogueIntensityAggrateThreshold", resourceCulture);
            }
        }
        
        public static string DialogueIntersection {
            get {
                return ResourceManager.GetString("DialogueIntersection", resourceCulture);
            }
        }
        
        public static string DialogueIPAddress {
            get {
                return ResourceManager.GetString("DialogueIPAddress", resourceCulture);
            }
        }
        
        public static string DialogueiScanAutoExposure {
            get {
                return ResourceManager.GetString("DialogueiScanAutoExposure", resourceCulture);
            }
        }
        
        public static string DialogueIScanConnection {
            get {
                return ResourceManager.GetString("DialogueIScanConnection", resourceCulture);
            }
        }
        
        public static string DialogueIsInstrumentActive {
            get {
                return ResourceManager.GetString("DialogueIsInstrumentActive", resourceCulture);
            }
        }
        
        public static string DialogueIsNominal {
            get {
                return ResourceManager.GetString("DialogueIsNominal", resourceCulture);
            }
        }
        
        public static string DialogueIsNormalAvailable {
            get {
                return ResourceManager.GetString("DialogueIsNormalAvailable", resourceCulture);
            }
        }
        
        public static string DialogueixteVioCameraIP {
            get {
                return ResourceManager.GetString("DialogueixteVioCameraIP", resourceCulture);
            }
        }
        
        public static string DialogueJogControl {
            get {
                return ResourceManager.GetString("DialogueJogControl", resourceCulture);
            }
        }
        
        public static string DialogueJogDeviceSelection {
            get {
                return ResourceManager.GetString("DialogueJogDeviceSelection", resourceCulture);
            }
        }
        
        public static string DialogueJumpToTopNode {
            get {
                return ResourceManager.GetString("DialogueJumpToTopNode", resourceCulture);
            }
        }
        
        public static string DialogueLADARPath {
            get {
                return ResourceManager.GetString("DialogueLADARPath", resourceCulture);
            }
        }
        
        public static string DialogueLADARPoints {
            get {
                return ResourceManager.GetString("DialogueLADARPoints", resourceCulture);
            }
        }
        
        public static string DialogueLADARSDKVersion {
            get {
                return ResourceManager.GetString("DialogueLADARSDKVersion", resourceCulture);
            }
        }
        
        public static string DialogueLaserDistanceStatus {
            get {
                return ResourceManager.GetString("DialogueLaserDistanceStatus", resourceCulture);
            }
        }
        
        public static string DialogueLaserIntensity {
            get {
                return ResourceManager.GetString("DialogueLaserIntensity", resourceCulture);
            }
        }
        
        public static string DialogueLaserPathStatus {
            get {
                return ResourceManager.GetString("DialogueLaserPathStatus", resourceCulture);
            }
        }
        
        public static string DialogueLaserTrackerSDKVersion {
            get {
                return ResourceManager.GetString("DialogueLaserTrackerSDKVersion", resourceCulture);
            }
        }
        
        public static string DialogueLEDExposure {
            get {
                return ResourceManager.GetString("DialogueLEDExposure", resourceCulture);
            }
        }
        
        public static string DialogueLEDFrame {
            get {
                return ResourceManager.GetString("DialogueLEDFrame", resourceCulture);
            }
        }
        
        public static string DialogueLEDFrameOn {
            get {
                return ResourceManager.GetString("DialogueLEDFrameOn", resourceCulture);
            }
        }
        
        public static string DialogueLeftAltLeftMouseButton {
            get {
                return ResourceManager.GetString("DialogueLeftAltLeftMouseButton", resourceCulture);
            }
        }
        
        public static string DialogueLeftAltMiddleMouseButton {
            get {
                return ResourceManager.GetString("DialogueLeftAltMiddleMouseButton", resourceCulture);
            }
        }
        
        public static string DialogueLeftCameraTemperature {
            get {
                return ResourceManager.GetString("DialogueLeftCameraTemperature", resourceCulture);
            }
        }
        
        public static string DialogueLeftCircles {
            get {
                return ResourceManager.GetString("DialogueLeftCircles", resourceCulture);
            }
        }
        
        public static string DialogueLeftClickAndDragOnTheXOrYAxisOfThePlot {
            get {
                return ResourceManager.GetString("DialogueLeftClickAndDragOnTheXOrYAxisOfThePlot", resourceCulture);
            }
        }
        
        public static string DialogueLeftControlClickMouseMiddleButtonOnTheTreeNode {
            get {
                return ResourceManager.GetString("DialogueLeftControlClickMouseMiddleButtonOnTheTreeNode", resourceCulture);
            }
        }
        
        public static string DialogueLeftControlLeftClickMouseButtonontheAnnotationRectangle {
            get {
                return ResourceManager.GetString("DialogueLeftControlLeftClickMouseButtonontheAnnotationRectangle", resourceCulture);
            }
        }
        
        public static string DialogueLeftControlRightClickMouseButtonOnSomeObjectsInVisualizer {
            get {
                return ResourceManager.GetString("DialogueLeftControlRightClickMouseButtonOnSomeObjectsInVisualizer", resourceCulture);
            }
        }
        
        public static string DialogueLeftShiftLeftClickOnTheFileNameInRecents {
            get {
                return ResourceManager.GetString("DialogueLeftShiftLeftClickOnTheFileNameInRecents", resourceCulture);
            }
        }
        
        public static string DialogueLeftShiftMiddleMouseScroll {
            get {
                return ResourceManager.GetString("DialogueLeftShiftMiddleMouseScroll", resourceCulture);
            }
        }
        
        public static string DialogueLess {
            get {
                return ResourceManager.GetString("DialogueLess", resourceCulture);
            }
        }
        
        public static string DialogueLessEdges20 {
            get {
                return ResourceManager.GetString("DialogueLessEdges20", resourceCulture);
            }
        }
        
        public static string DialogueLevel1 {
            get {
                return ResourceManager.GetString("DialogueLevel1", resourceCulture);
            }
        }
        
        public static string DialogueLevel2 {
            get {
                return ResourceManager.GetString("DialogueLevel2", resourceCulture);
            }
        }
        
        public static string DialogueLevel3 {
            get {
                return ResourceManager.GetString("DialogueLevel3", resourceCulture);
            }
        }
        
        public static string DialogueLevel4 {
            get {
                return ResourceManager.GetString("DialogueLevel4", resourceCulture);
            }
        }
        
        public static string DialogueLevelX {
            get {
                return ResourceManager.GetString("DialogueLevelX", resourceCulture);
            }
        }
        
        public static string DialogueLineIntensityThreshold {
            get {
                return ResourceManager.GetString("DialogueLineIntensityThreshold", resourceCulture);
            }
        }
        
        public static string DialogueLinePixelDifferenceThreshold {
            get {
                return ResourceManager.GetString("DialogueLinePixelDifferenceThreshold", resourceCulture);
            }
        }
        
        public static string DialogueLinePoints {
            get {
                return ResourceManager.GetString("DialogueLinePoints", resourceCulture);
            }
        }
        
        public static string DialogueLineProfileFilterThd {
            get {
                return ResourceManager.GetString("DialogueLineProfileFilterThd", resourceCulture);
            }
        }
        
        public static string DialogueLineSmoothWindowSize {
            get {
                return ResourceManager.GetString("DialogueLineSmoothWindowSize", resourceCulture);
            }
        }
        
        public static string DialogueLoadi360CalibrationPRM {
            get {
                return ResourceManager.GetString("DialogueLoadi360CalibrationPRM", resourceCulture);
            }
        }
        
        public static string DialogueLoading {
            get {
                return ResourceManager.GetString("DialogueLoading", resourceCulture);
            }
        }
        
        public static string DialogueLoadMultipleRecentFiles {
            get {
                return ResourceManager.GetString("DialogueLoadMultipleRecentFiles", resourceCulture);
            }
        }
        
        public static string DialogueLong {
            get {
                return ResourceManager.GetString("DialogueLong", resourceCulture);
            }
        }
        
        public static string DialogueLoopType {
            get {
                return ResourceManager.GetString("DialogueLoopType", resourceCulture);
            }
        }
        
        public static string DialogueLow1 {
            get {
                return ResourceManager.GetString("DialogueLow1", resourceCulture);
            }
        }
        
        public static string DialogueLowExposure {
            get {
                return ResourceManager.GetString("DialogueLowExposure", resourceCulture);
            }
        }
        
        public static string DialogueLRCThreshold {
            get {
                return ResourceManager.GetString("DialogueLRCThreshold", resourceCulture);
            }
        }
        
        public static string DialogueLRWindowSize {
            get {
                return ResourceManager.GetString("DialogueLRWindowSize", resourceCulture);
            }
        }
        
        public static string DialogueMakeActiveFrame {
            get {
                return ResourceManager.GetString("DialogueMakeActiveFrame", resourceCulture);
            }
        }
        
        public static string DialogueManualAOI {
            get {
                return ResourceManager.GetString("DialogueManualAOI", resourceCulture);
            }
        }
        
        public static string DialogueMarkerDetection {
            get {
                return ResourceManager.GetString("DialogueMarkerDetection", resourceCulture);
            }
        }
        
        public static string DialogueMarkerSize {
            get {
                return ResourceManager.GetString("DialogueMarkerSize", resourceCulture);
            }
        }
        
        public static string DialogueMatrix {
            get {
                return ResourceManager.GetString("DialogueMatrix", resourceCulture);
            }
        }
        
        public static string DialogueMaxDiffSAD {
            get {
                return ResourceManager.GetString("DialogueMaxDiffSAD", resourceCulture);
            }
        }
        
        public static string DialogueMaximum1500 {
            get {
                return ResourceManager.GetString("DialogueMaximum1500", resourceCulture);
            }
        }
        
        public static string DialogueMaximumVerticalLiftHeightText {
            get {
                return ResourceManager.GetString("DialogueMaximumVerticalLiftHeightText", resourceCulture);
            }
        }
        
        public static string DialogueMeasuredLength {
            get {
                return ResourceManager.GetString("DialogueMeasuredLength", resourceCulture);
            }
        }
        
        public static string DialogueMeasuredPointclouds {
            get {
                return ResourceManager.GetString("DialogueMeasuredPointclouds", resourceCulture);
            }
        }
        
        public static string DialogueMeasurement {
            get {
                return ResourceManager.GetString("DialogueMeasurement", resourceCulture);
            }
        }
        
        public static string DialogueMeasurePickFromVisualizer {
            get {
                return ResourceManager.GetString("DialogueMeasurePickFromVisualizer", resourceCulture);
            }
        }
        
        public static string DialogueMeasureProAssemblyVersion {
            get {
                return ResourceManager.GetString("DialogueMeasureProAssemblyVersion", resourceCulture);
            }
        }
        
        public static string DialogueMeasureProDeviceIP {
            get {
                return ResourceManager.GetString("DialogueMeasureProDeviceIP", resourceCulture);
            }
        }
        
        public static string DialogueMeasureProParameters {
            get {
                return ResourceManager.GetString("DialogueMeasureProParameters", resourceCulture);
            }
        }
        
        public static string DialogueMeasureProReleaseVersion {
            get {
                return ResourceManager.GetString("DialogueMeasureProReleaseVersion", resourceCulture);
            }
        }
        
        public static string DialogueMeasureProSetup {
            get {
                return ResourceManager.GetString("DialogueMeasureProSetup", resourceCulture);
            }
        }
        
        public static string DialogueMeasureProVersion {
            get {
                return ResourceManager.GetString("DialogueMeasureProVersion", resourceCulture);
            }
        }
        
        public static string DialogueMeasX {
            get {
                return ResourceManager.GetString("DialogueMeasX", resourceCulture);
            }
        }
        
        public static string DialogueMeasY {
            get {
                return ResourceManager.GetString("DialogueMeasY", resourceCulture);
            }
        }
        
        public static string DialogueMeasZ {
            get {
                return ResourceManager.GetString("DialogueMeasZ", resourceCulture);
            }
        }
        
        public static string DialogueMessage {
            get {
                return ResourceManager.GetString("DialogueMessage", resourceCulture);
            }
        }
        
        public static string DialogueMinimum200 {
            get {
                return ResourceManager.GetString("DialogueMinimum200", resourceCulture);
            }
        }
        
        public static string DialogueMinimumDisparity {
            get {
                return ResourceManager.GetString("DialogueMinimumDisparity", resourceCulture);
            }
        }
    }
}
