#pragma warning disable 1591

namespace MeasurePro.Properties {
    public partial class Resources {

        public static string PopUpNoApplicableItemsWereFoundWithinTheSelectedReportItemsStatisticalAnalysisCanOnlyBeDoneOnMeasuredFeaturesOrRelationships {
            get {
                return ResourceManager.GetString("PopUpNoApplicableItemsWereFoundWithinTheSelectedReportItemsStatisticalAnalys" +
                        "isCanOnlyBeDoneOnMeasuredFeaturesOrRelationships", resourceCulture);
            }
        }
        
        public static string PopUpNoDataFound {
            get {
                return ResourceManager.GetString("PopUpNoDataFound", resourceCulture);
            }
        }
        
        public static string PopUpNoIntersectionFoundBetweenGivenInputs {
            get {
                return ResourceManager.GetString("PopUpNoIntersectionFoundBetweenGivenInputs", resourceCulture);
            }
        }
        
        public static string PopUpNoPCOrPointFeaSelected {
            get {
                return ResourceManager.GetString("PopUpNoPCOrPointFeaSelected", resourceCulture);
            }
        }
        
        public static string PopUpNoPointsFound {
            get {
                return ResourceManager.GetString("PopUpNoPointsFound", resourceCulture);
            }
        }
        
        public static string PopUpNoStatisticsTypesWereSelected {
            get {
                return ResourceManager.GetString("PopUpNoStatisticsTypesWereSelected", resourceCulture);
            }
        }
        
        public static string PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation {
            get {
                return ResourceManager.GetString("PopupNotEnoughDiskSpaceAvailableToSaveProjectInformation", resourceCulture);
            }
        }
        
        public static string PopupNoToKillCurrentInstance {
            get {
                return ResourceManager.GetString("PopupNoToKillCurrentInstance", resourceCulture);
            }
        }
        
        public static string PopUpNoValidDataWasFoundWithinTheSelectedItemsStatisticalAnalysisCanOnlyBeDoneOnMeasuredFeaturesOrRelationships {
            get {
                return ResourceManager.GetString("PopUpNoValidDataWasFoundWithinTheSelectedItemsStatisticalAnalysisCanOnlyBeDon" +
                        "eOnMeasuredFeaturesOrRelationships", resourceCulture);
            }
        }
        
        public static string PopupNoValidIPToUse {
            get {
                return ResourceManager.GetString("PopupNoValidIPToUse", resourceCulture);
            }
        }
        
        public static string PopUpNumberOfPointsMoreinPointCloudsToExtract {
            get {
                return ResourceManager.GetString("PopUpNumberOfPointsMoreinPointCloudsToExtract", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoAValidLineCannotBeCreated {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoAValidLineCannotBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheCircleWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheCircleWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheConeWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheConeWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheCylinderWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheCylinderWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheLineWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheLineWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoThePlaneWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoThePlaneWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoThePointWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoThePointWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheRectangleWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheRectangleWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheSlotWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheSlotWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOffsetIsSetToZeroSoTheSphereWillNotBeMoved {
            get {
                return ResourceManager.GetString("PopUpOffsetIsSetToZeroSoTheSphereWillNotBeMoved", resourceCulture);
            }
        }
        
        public static string PopUpOneOfTheArgumentIsSetToZeroOrBelowSoACylinderCannotBeCreated {
            get {
                return ResourceManager.GetString("PopUpOneOfTheArgumentIsSetToZeroOrBelowSoACylinderCannotBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpOnlyDataLeftInThisDevicePositionIsThisInstrument {
            get {
                return ResourceManager.GetString("PopUpOnlyDataLeftInThisDevicePositionIsThisInstrument", resourceCulture);
            }
        }
        
        public static string PopUpOnlyOneDevicePositionAddedForThisInstrument {
            get {
                return ResourceManager.GetString("PopUpOnlyOneDevicePositionAddedForThisInstrument", resourceCulture);
            }
        }
        
        public static string PopUpoUseLessThanBothValuesMustBeNumbers {
            get {
                return ResourceManager.GetString("PopUpoUseLessThanBothValuesMustBeNumbers", resourceCulture);
            }
        }
        
        public static string PopupPasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("PopupPasswordCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string PopUpPerformingVirtualLevel {
            get {
                return ResourceManager.GetString("PopUpPerformingVirtualLevel", resourceCulture);
            }
        }
        
        public static string PopUpPerformQVCFailedWIthError {
            get {
                return ResourceManager.GetString("PopUpPerformQVCFailedWIthError", resourceCulture);
            }
        }
        
        public static string PopUpPersistenceVirtualLevelFrameFoundDoYouWantToApply {
            get {
                return ResourceManager.GetString("PopUpPersistenceVirtualLevelFrameFoundDoYouWantToApply", resourceCulture);
            }
        }
        
        public static string PopupPingingRobot {
            get {
                return ResourceManager.GetString("PopupPingingRobot", resourceCulture);
            }
        }
        
        public static string PopupPingingTracker {
            get {
                return ResourceManager.GetString("PopupPingingTracker", resourceCulture);
            }
        }
        
        public static string PopupPingingTrackerIxteVio {
            get {
                return ResourceManager.GetString("PopupPingingTrackerIxteVio", resourceCulture);
            }
        }
        
        public static string PopUpPleaseAdd32and1PointsAndClickFitAgain {
            get {
                return ResourceManager.GetString("PopUpPleaseAdd32and1PointsAndClickFitAgain", resourceCulture);
            }
        }
        
        public static string PopUpPleaseBreakTheLaserBeamToUpdateTheADMOffset {
            get {
                return ResourceManager.GetString("PopUpPleaseBreakTheLaserBeamToUpdateTheADMOffset", resourceCulture);
            }
        }
        
        public static string PopUpPleaseChangeIPAddressThisIPIsAlreadyConnected {
            get {
                return ResourceManager.GetString("PopUpPleaseChangeIPAddressThisIPIsAlreadyConnected", resourceCulture);
            }
        }
        
        public static string PopupPleaseCheckConnectionFirst {
            get {
                return ResourceManager.GetString("PopupPleaseCheckConnectionFirst", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCheckIfOtherApplicationPathIsCorrectTryAgainProvideFile {
            get {
                return ResourceManager.GetString("PopUpPleaseCheckIfOtherApplicationPathIsCorrectTryAgainProvideFile", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCheckIfPythonIsInstalledOnYourComputerAndTryAgain {
            get {
                return ResourceManager.GetString("PopUpPleaseCheckIfPythonIsInstalledOnYourComputerAndTryAgain", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCheckTheMeasuredFeatures {
            get {
                return ResourceManager.GetString("PopUpPleaseCheckTheMeasuredFeatures", resourceCulture);
            }
        }
        
        public static string PopUpPleaseChooseAScriptToRun {
            get {
                return ResourceManager.GetString("PopUpPleaseChooseAScriptToRun", resourceCulture);
            }
        }
        
        public static string PopUpPleaseChooseAxisForAlignment {
            get {
                return ResourceManager.GetString("PopUpPleaseChooseAxisForAlignment", resourceCulture);
            }
        }
        
        public static string PopupPleaseChooseRGBValuesFormat {
            get {
                return ResourceManager.GetString("PopupPleaseChooseRGBValuesFormat", resourceCulture);
            }
        }
        
        public static string PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment {
            get {
                return ResourceManager.GetString("PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment", resourceCulture);
            }
        }
        
        public static string PopUpPleaseClickOnStartProgramAndThenClickRunSingleStep {
            get {
                return ResourceManager.GetString("PopUpPleaseClickOnStartProgramAndThenClickRunSingleStep", resourceCulture);
            }
        }
        
        public static string PopupPleaseCollect3SMRPointToStartWith {
            get {
                return ResourceManager.GetString("PopupPleaseCollect3SMRPointToStartWith", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCollectAtleastOnei360Point {
            get {
                return ResourceManager.GetString("PopUpPleaseCollectAtleastOnei360Point", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCollectAtleastOnePoints {
            get {
                return ResourceManager.GetString("PopUpPleaseCollectAtleastOnePoints", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCollectAtleastThreeLADARPoints {
            get {
                return ResourceManager.GetString("PopUpPleaseCollectAtleastThreeLADARPoints", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCollectAtleastThreeLaserTrackerPoints {
            get {
                return ResourceManager.GetString("PopUpPleaseCollectAtleastThreeLaserTrackerPoints", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCollectAtleastThreePoints {
            get {
                return ResourceManager.GetString("PopUpPleaseCollectAtleastThreePoints", resourceCulture);
            }
        }
        
        public static string PopupPleaseCollecti360PointToStartWith {
            get {
                return ResourceManager.GetString("PopupPleaseCollecti360PointToStartWith", resourceCulture);
            }
        }
        
        public static string PopupPleaseCollectSTSPointToStartWith {
            get {
                return ResourceManager.GetString("PopupPleaseCollectSTSPointToStartWith", resourceCulture);
            }
        }
        
        public static string PopUpPleaseConnectDeviceToPerformThisOperation {
            get {
                return ResourceManager.GetString("PopUpPleaseConnectDeviceToPerformThisOperation", resourceCulture);
            }
        }
        
        public static string PopUpPleaseConnectLADARAndRadianWithI360 {
            get {
                return ResourceManager.GetString("PopUpPleaseConnectLADARAndRadianWithI360", resourceCulture);
            }
        }
        
        public static string PopUpPleaseConnectLADARToPerformThisOperation {
            get {
                return ResourceManager.GetString("PopUpPleaseConnectLADARToPerformThisOperation", resourceCulture);
            }
        }
        
        public static string PopUpPleaseCreateAScriptToSave {
            get {
                return ResourceManager.GetString("PopUpPleaseCreateAScriptToSave", resourceCulture);
            }
        }
        
        public static string PopUpPleaseDisconnectInstrument {
            get {
                return ResourceManager.GetString("PopUpPleaseDisconnectInstrument", resourceCulture);
            }
        }
        
        public static string PopUpPleaseEnterANumericalValue {
            get {
                return ResourceManager.GetString("PopUpPleaseEnterANumericalValue", resourceCulture);
            }
        }
        
        public static string PopupPleaseEnterAPositiveNumericalValue {
            get {
                return ResourceManager.GetString("PopupPleaseEnterAPositiveNumericalValue", resourceCulture);
            }
        }
        
        public static string PopUpPleaseEnterColorValuesInRGBFormatAndValuesRangingZeroToTwoFiveFive {
            get {
                return ResourceManager.GetString("PopUpPleaseEnterColorValuesInRGBFormatAndValuesRangingZeroToTwoFiveFive", resourceCulture);
            }
        }
        
        public static string PopUpPleaseExitCurrentModeAndTryAgain {
            get {
                return ResourceManager.GetString("PopUpPleaseExitCurrentModeAndTryAgain", resourceCulture);
            }
        }
        
        public static string PopUpPleaseExitFromCurrentModeBeforeSettingActive {
            get {
                return ResourceManager.GetString("PopUpPleaseExitFromCurrentModeBeforeSettingActive", resourceCulture);
            }
        }
        
        public static string PopUpPleaseExitFromTheCurrentModeBeforeEnteringNewOne {
            get {
                return ResourceManager.GetString("PopUpPleaseExitFromTheCurrentModeBeforeEnteringNewOne", resourceCulture);
            }
        }
        
        public static string PopupPleaseInputANumber {
            get {
                return ResourceManager.GetString("PopupPleaseInputANumber", resourceCulture);
            }
        }
        
        public static string PopUpPleaseLoadCADToProceed {
            get {
                return ResourceManager.GetString("PopUpPleaseLoadCADToProceed", resourceCulture);
            }
        }
        
        public static string PopUpPleaseLoadPointCloudsToProceed {
            get {
                return ResourceManager.GetString("PopUpPleaseLoadPointCloudsToProceed", resourceCulture);
            }
        }
        
        public static string PopUpPleaseLockOnTovProbeAndClickTriggerAgain {
            get {
                return ResourceManager.GetString("PopUpPleaseLockOnTovProbeAndClickTriggerAgain", resourceCulture);
            }
        }
        
        public static string PopUpPleaseMakeSure32And1PointsAreAddedAndAxisSelectedAreDistinctAndClickFitAgain {
            get {
                return ResourceManager.GetString("PopUpPleaseMakeSure32And1PointsAreAddedAndAxisSelectedAreDistinctAndClickFitAgain", resourceCulture);
            }
        }
        
        public static string PopUpPleaseMakeSurePlaneIsNotDeletedOrRenamed {
            get {
                return ResourceManager.GetString("PopUpPleaseMakeSurePlaneIsNotDeletedOrRenamed", resourceCulture);
            }
        }
        
        public static string PopUpPleaseMakeSureThreeFeaturesAreSelectedAndSelectedAxesAreDistinct {
            get {
                return ResourceManager.GetString("PopUpPleaseMakeSureThreeFeaturesAreSelectedAndSelectedAxesAreDistinct", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectAControlOfTheReportItemTypeToDoStatisticalAnalysisOn {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectAControlOfTheReportItemTypeToDoStatisticalAnalysisOn", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectAFile {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectAFile", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectAFileToSave {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectAFileToSave", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAFittedCircle {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAFittedCircle", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAFittedCylinder {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAFittedCylinder", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAFittedDatum {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAFittedDatum", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAFittedFeature {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAFittedFeature", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAFittedPlane {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAFittedPlane", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAMeasuredFeature {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAMeasuredFeature", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectANewNodeToRunFrom {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectANewNodeToRunFrom", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectAPlaneAndTryAgain {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectAPlaneAndTryAgain", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectAtLeast3FeaturesFromNominalAndMeasured {
            get {
                return ResourceManager.GetString("PopupPleaseSelectAtLeast3FeaturesFromNominalAndMeasured", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectCorrectPRMfileThePRMFileShouldHaveBeenCreatedUsingTheSameI360 {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectCorrectPRMfileThePRMFileShouldHaveBeenCreatedUsingTheSameI36" +
                        "0", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectMoreThanOnePointToExtractFeatures {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectMoreThanOnePointToExtractFeatures", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectPointsFromPointCloudsToExtractFeatures {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectPointsFromPointCloudsToExtractFeatures", resourceCulture);
            }
        }
        
        public static string PopupPleaseSelectSameAmountOfCADPointsAndDeviceMeasuredPoints {
            get {
                return ResourceManager.GetString("PopupPleaseSelectSameAmountOfCADPointsAndDeviceMeasuredPoints", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSelectThreeDistinctPoints {
            get {
                return ResourceManager.GetString("PopUpPleaseSelectThreeDistinctPoints", resourceCulture);
            }
        }
        
        public static string PopUpPleaseSendThisSupportFileLocatedIn {
            get {
                return ResourceManager.GetString("PopUpPleaseSendThisSupportFileLocatedIn", resourceCulture);
            }
        }
        
        public static string PopupPleaseTypeARightixteVioIP {
            get {
                return ResourceManager.GetString("PopupPleaseTypeARightixteVioIP", resourceCulture);
            }
        }
        
        public static string PopUpPLPAlignOfflineOrOnlineText {
            get {
                return ResourceManager.GetString("PopUpPLPAlignOfflineOrOnlineText", resourceCulture);
            }
        }
        
        public static string PopUpPLPAlignOfflineOrOnlineTextCancel {
            get {
                return ResourceManager.GetString("PopUpPLPAlignOfflineOrOnlineTextCancel", resourceCulture);
            }
        }
        
        public static string PopUpPLPAlignOfflineOrOnlineTextNo {
            get {
                return ResourceManager.GetString("PopUpPLPAlignOfflineOrOnlineTextNo", resourceCulture);
            }
        }
        
        public static string PopUpPLPAlignOfflineOrOnlineTextYes {
            get {
                return ResourceManager.GetString("PopUpPLPAlignOfflineOrOnlineTextYes", resourceCulture);
            }
        }
        
        public static string PopUpPLPVLText {
            get {
                return ResourceManager.GetString("PopUpPLPVLText", resourceCulture);
            }
        }
        
        public static string PopUpPLPVLTextCancel {
            get {
                return ResourceManager.GetString("PopUpPLPVLTextCancel", resourceCulture);
            }
        }
        
        public static string PopUpPLPVLTextNo {
            get {
                return ResourceManager.GetString("PopUpPLPVLTextNo", resourceCulture);
            }
        }
        
        public static string PopUpPLPVLTextYes {
            get {
                return ResourceManager.GetString("PopUpPLPVLTextYes", resourceCulture);
            }
        }
        
        public static string PopupPointcloudsWithLoadingErrors {
            get {
                return ResourceManager.GetString("PopupPointcloudsWithLoadingErrors", resourceCulture);
            }
        }
        
        public static string PopUpPointNotAssociatedWithInstrumentType {
            get {
                return ResourceManager.GetString("PopUpPointNotAssociatedWithInstrumentType", resourceCulture);
            }
        }
        
        public static string PopUpPointsAreEquivalentSoThisActionWillNotCreateAValidLine {
            get {
                return ResourceManager.GetString("PopUpPointsAreEquivalentSoThisActionWillNotCreateAValidLine", resourceCulture);
            }
        }
        
        public static string PopUpPointsHaveVaryingOffsetsAssociatedWithThemCannotCreateAPointcloudWithMoreThan1Offset {
            get {
                return ResourceManager.GetString("PopUpPointsHaveVaryingOffsetsAssociatedWithThemCannotCreateAPointcloudWithMore" +
                        "Than1Offset", resourceCulture);
            }
        }
        
        public static string PopUpPolyWorksIMInspectNotOpen {
            get {
                return ResourceManager.GetString("PopUpPolyWorksIMInspectNotOpen", resourceCulture);
            }
        }
        
        public static string PopUpProfileCommentsCantBeLongerThen40Characters {
            get {
                return ResourceManager.GetString("PopUpProfileCommentsCantBeLongerThen40Characters", resourceCulture);
            }
        }
        
        public static string PopUpProfileNameCantBeLongerThen20Characters {
            get {
                return ResourceManager.GetString("PopUpProfileNameCantBeLongerThen20Characters", resourceCulture);
            }
        }
        
        public static string PopUpProfileNameCantBeShorterThen3Characters {
            get {
                return ResourceManager.GetString("PopUpProfileNameCantBeShorterThen3Characters", resourceCulture);
            }
        }
        
        public static string PopUpProfileNameCantContainSpecialCharacters {
            get {
                return ResourceManager.GetString("PopUpProfileNameCantContainSpecialCharacters", resourceCulture);
            }
        }
        
        public static string PopUpProgageFailedTryAdminMode {
            get {
                return ResourceManager.GetString("PopUpProgageFailedTryAdminMode", resourceCulture);
            }
        }
        
        public static string PopUpProjectCreatedInOlderVersionCannotLoad {
            get {
                return ResourceManager.GetString("PopUpProjectCreatedInOlderVersionCannotLoad", resourceCulture);
            }
        }
        
        public static string PopUpProjectInstrumentIsConnectedPleaseDisconnectAndTryAgain {
            get {
                return ResourceManager.GetString("PopUpProjectInstrumentIsConnectedPleaseDisconnectAndTryAgain", resourceCulture);
            }
        }
        
        public static string PopUpProjectRecoveryCompleted {
            get {
                return ResourceManager.GetString("PopUpProjectRecoveryCompleted", resourceCulture);
            }
        }
        
        public static string PopUpProjectSeemsCorruptedTryingToRecover {
            get {
                return ResourceManager.GetString("PopUpProjectSeemsCorruptedTryingToRecover", resourceCulture);
            }
        }
        
        public static string PopUpPWVersionDoesntMatchInPrefAndRunning {
            get {
                return ResourceManager.GetString("PopUpPWVersionDoesntMatchInPrefAndRunning", resourceCulture);
            }
        }
        
        public static string PopUpQVCCalculationFailedWIthError {
            get {
                return ResourceManager.GetString("PopUpQVCCalculationFailedWIthError", resourceCulture);
            }
        }
        
        public static string PopUpRadiusIsSetToZeroSoTheSphereWillNotBeValid {
            get {
                return ResourceManager.GetString("PopUpRadiusIsSetToZeroSoTheSphereWillNotBeValid", resourceCulture);
            }
        }
        
        public static string PopUpRequiredPWFilesNotFound {
            get {
                return ResourceManager.GetString("PopUpRequiredPWFilesNotFound", resourceCulture);
            }
        }
        
        public static string PopUPRequiredSDKDllsOrItsDependenciesNotFound {
            get {
                return ResourceManager.GetString("PopUPRequiredSDKDllsOrItsDependenciesNotFound", resourceCulture);
            }
        }
        
        public static string PopUpRobotAutoRecoveryFailed {
            get {
                return ResourceManager.GetString("PopUpRobotAutoRecoveryFailed", resourceCulture);
            }
        }
        
        public static string PopUpRobotEmergencyStopReconnectTheRobot {
            get {
                return ResourceManager.GetString("PopUpRobotEmergencyStopReconnectTheRobot", resourceCulture);
            }
        }
        
        public static string PopUpRunningProgramFromControllerIsNotCurrentlySupportedFor {
            get {
                return ResourceManager.GetString("PopUpRunningProgramFromControllerIsNotCurrentlySupportedFor", resourceCulture);
            }
        }
        
        public static string PopUpSavingFailedWithError {
            get {
                return ResourceManager.GetString("PopUpSavingFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpSavingInProgressMeasureProWillBeClosedOnceFinished {
            get {
                return ResourceManager.GetString("PopUpSavingInProgressMeasureProWillBeClosedOnceFinished", resourceCulture);
            }
        }
        
        public static string PopUpScanningFailedWithError {
            get {
                return ResourceManager.GetString("PopUpScanningFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpScanningInProcessPleaseStopScanToProceed {
            get {
                return ResourceManager.GetString("PopUpScanningInProcessPleaseStopScanToProceed", resourceCulture);
            }
        }
        
        public static string PopUpScanWasUnsuccessfulWithNoData {
            get {
                return ResourceManager.GetString("PopUpScanWasUnsuccessfulWithNoData", resourceCulture);
            }
        }
        
        public static string PopUpSearchFocusFailedWithError {
            get {
                return ResourceManager.GetString("PopUpSearchFocusFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpSelectAnMPScriptToRun {
            get {
                return ResourceManager.GetString("PopUpSelectAnMPScriptToRun", resourceCulture);
            }
        }
        
        public static string PopUpSelectDevicePositionsToAddAlignmentFrames {
            get {
                return ResourceManager.GetString("PopUpSelectDevicePositionsToAddAlignmentFrames", resourceCulture);
            }
        }
        
        public static string PopupSelectedCADPointsAndDeviceMeasuredPointsShouldNotBeMoreThan6 {
            get {
                return ResourceManager.GetString("PopupSelectedCADPointsAndDeviceMeasuredPointsShouldNotBeMoreThan6", resourceCulture);
            }
        }
        
        public static string PopUpSelectPointsFromPCToExtract {
            get {
                return ResourceManager.GetString("PopUpSelectPointsFromPCToExtract", resourceCulture);
            }
        }
        
        public static string PopupSemiColonWasDetected {
            get {
                return ResourceManager.GetString("PopupSemiColonWasDetected", resourceCulture);
            }
        }
        
        public static string PopUpSetPointFailedWithError {
            get {
                return ResourceManager.GetString("PopUpSetPointFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpSMRDataCollectionFailedWithError {
            get {
                return ResourceManager.GetString("PopUpSMRDataCollectionFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpSMRMeasurementFailedWithError {
            get {
                return ResourceManager.GetString("PopUpSMRMeasurementFailedWithError", resourceCulture);
            }
        }
        
        public static string PopupSomeItemsInTheProjectWereNotSetInTheTreeviewProperly {
            get {
                return ResourceManager.GetString("PopupSomeItemsInTheProjectWereNotSetInTheTreeviewProperly", resourceCulture);
            }
        }
        
        public static string PopUpStartScanFailedWithError {
            get {
                return ResourceManager.GetString("PopUpStartScanFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpStartupScriptPathShouldBeAnMeasureProScriptFile {
            get {
                return ResourceManager.GetString("PopUpStartupScriptPathShouldBeAnMeasureProScriptFile", resourceCulture);
            }
        }
        
        public static string PopUpStepRunFailed {
            get {
                return ResourceManager.GetString("PopUpStepRunFailed", resourceCulture);
            }
        }
        
        public static string PopUpStopScanUnsuccessful {
            get {
                return ResourceManager.GetString("PopUpStopScanUnsuccessful", resourceCulture);
            }
        }
        
        public static string PopUpTempDirectoryNotUpdatedBecauseUserDidntSelectADirectory {
            get {
                return ResourceManager.GetString("PopUpTempDirectoryNotUpdatedBecauseUserDidntSelectADirectory", resourceCulture);
            }
        }
        
        public static string PopupTheCommunicationSettingsHaveBeenWrittenToHelpIxteVioConnection {
            get {
                return ResourceManager.GetString("PopupTheCommunicationSettingsHaveBeenWrittenToHelpIxteVioConnection", resourceCulture);
            }
        }
        
        public static string PopupTheCommunicationSettingsHaveNotBeenWritten {
            get {
                return ResourceManager.GetString("PopupTheCommunicationSettingsHaveNotBeenWritten", resourceCulture);
            }
        }
        
        public static string PopupTheDatumMustHaveADiameterTolerance {
            get {
                return ResourceManager.GetString("PopupTheDatumMustHaveADiameterTolerance", resourceCulture);
            }
        }
        
        public static string PopupTheDatumMustHaveADiameterToleranceForMMBLMBModifier {
            get {
                return ResourceManager.GetString("PopupTheDatumMustHaveADiameterToleranceForMMBLMBModifier", resourceCulture);
            }
        }
        
        public static string PopupTheDatumMustHaveADiameterToleranceForMMCLMCBonusTolerance {
            get {
                return ResourceManager.GetString("PopupTheDatumMustHaveADiameterToleranceForMMCLMCBonusTolerance", resourceCulture);
            }
        }
        
        public static string PopupTheDatumMustHaveALinkedNominalAndMeasuredFeaturesForMMCLMCBonusTolerance {
            get {
                return ResourceManager.GetString("PopupTheDatumMustHaveALinkedNominalAndMeasuredFeaturesForMMCLMCBonusTolerance", resourceCulture);
            }
        }
        
        public static string PopupTheFeatureMustHaveADiameterToleranceForMMCLMCBonusTolerance {
            get {
                return ResourceManager.GetString("PopupTheFeatureMustHaveADiameterToleranceForMMCLMCBonusTolerance", resourceCulture);
            }
        }
        
        public static string PopupTheFeatureMustHaveALinkedNominalAndMeasuredFeaturesForMMCLMCBonusTolerance {
            get {
                return ResourceManager.GetString("PopupTheFeatureMustHaveALinkedNominalAndMeasuredFeaturesForMMCLMCBonusTolerance", resourceCulture);
            }
        }
        
        public static string PopUpTheLicenseFolderIsMissingPleaseSelectTheLicenseSETFolder {
            get {
                return ResourceManager.GetString("PopUpTheLicenseFolderIsMissingPleaseSelectTheLicenseSETFolder", resourceCulture);
            }
        }
        
        public static string PopUpTheLicenseForThisDeviceHasExpiredWouldYouLikeToUpdateTheLicenseFiles {
            get {
                return ResourceManager.GetString("PopUpTheLicenseForThisDeviceHasExpiredWouldYouLikeToUpdateTheLicenseFiles", resourceCulture);
            }
        }
    }
}
