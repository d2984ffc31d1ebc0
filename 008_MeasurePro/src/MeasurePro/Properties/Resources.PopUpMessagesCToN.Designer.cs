namespace MeasurePro.Properties {
    public partial class Resources {
        
        public static string PopUpChooseDirectoryToUseAsParameterDirectoryForMeasureProANewMeasureProDirectoryWillBeCreated {
            get {
                return ResourceManager.GetString("PopUpChooseDirectoryToUseAsParameterDirectoryForMeasureProANewMeasureProDirectoryWillBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpChooseIminspectEXEInsidePolyWorksDirectory {
            get {
                return ResourceManager.GetString("PopUpChooseIminspectEXEInsidePolyWorksDirectory", resourceCulture);
            }
        }
        
        public static string PopUpChoosepythonEXEFromInstalledDirectory {
            get {
                return ResourceManager.GetString("PopUpChoosepythonEXEFromInstalledDirectory", resourceCulture);
            }
        }
        
        public static string PopUpCirclesAreTooOutOfLineOrTurnedAwayFromEachOtherAValidConeCannotBeCreated {
            get {
                return ResourceManager.GetString("PopUpCirclesAreTooOutOfLineOrTurnedAwayFromEachOtherAValidConeCannotBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpCirclesAreTooOutOfLineOrTurnedAwayFromEachOtherAValidCylinderCannotBeCreated {
            get {
                return ResourceManager.GetString("PopUpCirclesAreTooOutOfLineOrTurnedAwayFromEachOtherAValidCylinderCannotBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpCirclesDoNotLayOnASimilarPlaneAValidSlotCannotBeCreated {
            get {
                return ResourceManager.GetString("PopUpCirclesDoNotLayOnASimilarPlaneAValidSlotCannotBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpClosedUnexpectedlySendSuppotFile {
            get {
                return ResourceManager.GetString("PopUpClosedUnexpectedlySendSuppotFile", resourceCulture);
            }
        }
        
        public static string PopupCommandHasNotBeenSaved {
            get {
                return ResourceManager.GetString("PopupCommandHasNotBeenSaved", resourceCulture);
            }
        }
        
        public static string PopupCommandParametersCouldNotBeSaved {
            get {
                return ResourceManager.GetString("PopupCommandParametersCouldNotBeSaved", resourceCulture);
            }
        }
        
        public static string PopUpCommandWasUnsuccessfullWithError {
            get {
                return ResourceManager.GetString("PopUpCommandWasUnsuccessfullWithError", resourceCulture);
            }
        }
        
        public static string PopUpConnectingToIScanScannerFailedPleaseCheckThatTheDeviceIsProperlyConnected {
            get {
                return ResourceManager.GetString("PopUpConnectingToIScanScannerFailedPleaseCheckThatTheDeviceIsProperlyConnected", resourceCulture);
            }
        }
        
        public static string PopUpConnectingToIScanTrackerFailedPleaseCheckThatTheDeviceIsProperlyConnected {
            get {
                return ResourceManager.GetString("PopUpConnectingToIScanTrackerFailedPleaseCheckThatTheDeviceIsProperlyConnected", resourceCulture);
            }
        }
        
        public static string PopUpConstructFrameFailedPleaseCheckWhetherTheFeaturesAreCorrect {
            get {
                return ResourceManager.GetString("PopUpConstructFrameFailedPleaseCheckWhetherTheFeaturesAreCorrect", resourceCulture);
            }
        }
        
        public static string PopUpCorruptProjectRecovery {
            get {
                return ResourceManager.GetString("PopUpCorruptProjectRecovery", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotFindPlane {
            get {
                return ResourceManager.GetString("PopUpCouldNotFindPlane", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotFindPointCloudsToAutoExtractAFeature {
            get {
                return ResourceManager.GetString("PopUpCouldNotFindPointCloudsToAutoExtractAFeature", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotFindPolyWorksiminspectexeChosenDirectoryIs {
            get {
                return ResourceManager.GetString("PopUpCouldNotFindPolyWorksiminspectexeChosenDirectoryIs", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotFindPythonExeChosenDirectoryIs {
            get {
                return ResourceManager.GetString("PopUpCouldNotFindPythonExeChosenDirectoryIs", resourceCulture);
            }
        }
        
        public static string PopupCouldNotFindTheFile {
            get {
                return ResourceManager.GetString("PopupCouldNotFindTheFile", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotLoadTheScript {
            get {
                return ResourceManager.GetString("PopUpCouldNotLoadTheScript", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotParseTheFile {
            get {
                return ResourceManager.GetString("PopUpCouldNotParseTheFile", resourceCulture);
            }
        }
        
        public static string PopUpCouldNotStartQVC {
            get {
                return ResourceManager.GetString("PopUpCouldNotStartQVC", resourceCulture);
            }
        }
        
        public static string PopUpDataAlreadyCollectedCannotSwitchDevicesMidCollection {
            get {
                return ResourceManager.GetString("PopUpDataAlreadyCollectedCannotSwitchDevicesMidCollection", resourceCulture);
            }
        }
        
        public static string PopUpDefaultScriptPathDoesntExist {
            get {
                return ResourceManager.GetString("PopUpDefaultScriptPathDoesntExist", resourceCulture);
            }
        }
        
        public static string PopUpDeleteAllExistingReportAndMergeToOneReport {
            get {
                return ResourceManager.GetString("PopUpDeleteAllExistingReportAndMergeToOneReport", resourceCulture);
            }
        }
        
        public static string PopUpDeviceIsStillWarmingUpScanningIsEnabledButDataMayNotBeAccurate {
            get {
                return ResourceManager.GetString("PopUpDeviceIsStillWarmingUpScanningIsEnabledButDataMayNotBeAccurate", resourceCulture);
            }
        }
        
        public static string PopUpDifferenceInNormalsIsTooLargeToCreateASlot {
            get {
                return ResourceManager.GetString("PopUpDifferenceInNormalsIsTooLargeToCreateASlot", resourceCulture);
            }
        }
        
        public static string PopUpDirectoryPathLongForWindows {
            get {
                return ResourceManager.GetString("PopUpDirectoryPathLongForWindows", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWantToCalculateNormalsAgain {
            get {
                return ResourceManager.GetString("PopUpDoYouWantToCalculateNormalsAgain", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWantToSaveCurrentScriptBeforeClearingTheScript {
            get {
                return ResourceManager.GetString("PopUpDoYouWantToSaveCurrentScriptBeforeClearingTheScript", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWantToSaveTheCurrentScript {
            get {
                return ResourceManager.GetString("PopUpDoYouWantToSaveTheCurrentScript", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWantToSaveTheProject {
            get {
                return ResourceManager.GetString("PopUpDoYouWantToSaveTheProject", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDiscardAndContinue {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDiscardAndContinue", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDisconnectIScan {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDisconnectIScan", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDisconnectLADAR {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDisconnectLADAR", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDisconnectLaserTracker {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDisconnectLaserTracker", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDisconnectPLC {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDisconnectPLC", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDisconnectProGage {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDisconnectProGage", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToDisconnectSPC {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToDisconnectSPC", resourceCulture);
            }
        }
        
        public static string PopUpDoYouWishToStopScanningBeforeDisconnect {
            get {
                return ResourceManager.GetString("PopUpDoYouWishToStopScanningBeforeDisconnect", resourceCulture);
            }
        }
        
        public static string PopUpEmergencyStopFailed {
            get {
                return ResourceManager.GetString("PopUpEmergencyStopFailed", resourceCulture);
            }
        }
        
        public static string PopUpEnableCameraModeFailedWithError {
            get {
                return ResourceManager.GetString("PopUpEnableCameraModeFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpEnablingTheDetailedLogsMightAffectMeasureProPerformanceThisChangeWillBeRevertedOnceMeasureProStarts {
            get {
                return ResourceManager.GetString("PopUpEnablingTheDetailedLogsMightAffectMeasureProPerformanceThisChangeWillBeRevertedO" +
                        "nceMeasureProStarts", resourceCulture);
            }
        }
        
        public static string PopUpErrorCreatingFrame {
            get {
                return ResourceManager.GetString("PopUpErrorCreatingFrame", resourceCulture);
            }
        }
        
        public static string PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints {
            get {
                return ResourceManager.GetString("PopUpFeatureCouldNotBeExtractedPleaseTryAgainOrSelectDifferentSetsOfPoints", resourceCulture);
            }
        }
        
        public static string PopUpFileLocationNotChosenOrNotValidPleaseSelectValidFileLocationToExport {
            get {
                return ResourceManager.GetString("PopUpFileLocationNotChosenOrNotValidPleaseSelectValidFileLocationToExport", resourceCulture);
            }
        }
        
        public static string PopUpFileNotFoundChosenFile {
            get {
                return ResourceManager.GetString("PopUpFileNotFoundChosenFile", resourceCulture);
            }
        }
        
        public static string PopUpFileNotFoundOrNotAccessible {
            get {
                return ResourceManager.GetString("PopUpFileNotFoundOrNotAccessible", resourceCulture);
            }
        }
        
        public static string PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting {
            get {
                return ResourceManager.GetString("PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeletePointsCollectedSinceTheLastFitting", resourceCulture);
            }
        }
        
        public static string PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint {
            get {
                return ResourceManager.GetString("PopUpFitGDTIsOutOfToleranceWouldYouLikeToDeleteTheLastCollectedPoint", resourceCulture);
            }
        }
        
        public static string PopUpFlashLightControlFailedWithError {
            get {
                return ResourceManager.GetString("PopUpFlashLightControlFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpFormatErrorCancellingImportFor {
            get {
                return ResourceManager.GetString("PopUpFormatErrorCancellingImportFor", resourceCulture);
            }
        }
        
        public static string PopUpFormatErrorPleaseTryLoadingTheFileAgain {
            get {
                return ResourceManager.GetString("PopUpFormatErrorPleaseTryLoadingTheFileAgain", resourceCulture);
            }
        }
        
        public static string PopupFoundIP {
            get {
                return ResourceManager.GetString("PopupFoundIP", resourceCulture);
            }
        }
        
        public static string PopupFoundRobot {
            get {
                return ResourceManager.GetString("PopupFoundRobot", resourceCulture);
            }
        }
        
        public static string PopupFoundTracker {
            get {
                return ResourceManager.GetString("PopupFoundTracker", resourceCulture);
            }
        }
        
        public static string PopupFoundTrackerIxteVio {
            get {
                return ResourceManager.GetString("PopupFoundTrackerIxteVio", resourceCulture);
            }
        }
        
        public static string PopUpFSBSFailedWithError {
            get {
                return ResourceManager.GetString("PopUpFSBSFailedWithError", resourceCulture);
            }
        }
        
        public static string PopupFunctionDoesNotMatchMeasureProInternalStandards {
            get {
                return ResourceManager.GetString("PopupFunctionDoesNotMatchMeasureProInternalStandards", resourceCulture);
            }
        }
        
        public static string PopUpGeneratePathFailedWithError {
            get {
                return ResourceManager.GetString("PopUpGeneratePathFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound {
            get {
                return ResourceManager.GetString("PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound", resourceCulture);
            }
        }
        
        public static string PopUpGenericNoneOfTheDevicesAssociatedWithPointFeaturesNotConnected {
            get {
                return ResourceManager.GetString("PopUpGenericNoneOfTheDevicesAssociatedWithPointFeaturesNotConnected", resourceCulture);
            }
        }
        
        public static string PopUpGenericPleaseConnect {
            get {
                return ResourceManager.GetString("PopUpGenericPleaseConnect", resourceCulture);
            }
        }
        
        public static string PopUpGetCurrentJointPositionFailed {
            get {
                return ResourceManager.GetString("PopUpGetCurrentJointPositionFailed", resourceCulture);
            }
        }
        
        public static string PopUpGetCurrentPositionAndRotationFailed {
            get {
                return ResourceManager.GetString("PopUpGetCurrentPositionAndRotationFailed", resourceCulture);
            }
        }
        
        public static string PopUpGetCurrentPositionFailed {
            get {
                return ResourceManager.GetString("PopUpGetCurrentPositionFailed", resourceCulture);
            }
        }
        
        public static string PopUpGetPointFailedWithError {
            get {
                return ResourceManager.GetString("PopUpGetPointFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpHomingFailed {
            get {
                return ResourceManager.GetString("PopUpHomingFailed", resourceCulture);
            }
        }
        
        public static string PopUpHomingFailedWithError {
            get {
                return ResourceManager.GetString("PopUpHomingFailedWithError", resourceCulture);
            }
        }
        
        public static string PopupIfThereAreALotOfFeaturesThisMayTakeALongTime {
            get {
                return ResourceManager.GetString("PopupIfThereAreALotOfFeaturesThisMayTakeALongTime", resourceCulture);
            }
        }
        
        public static string PopUpImportPointcCloud {
            get {
                return ResourceManager.GetString("PopUpImportPointcCloud", resourceCulture);
            }
        }
        
        public static string PopUpImportRobotFailed {
            get {
                return ResourceManager.GetString("PopUpImportRobotFailed", resourceCulture);
            }
        }
        
        public static string PopUpIncorrectScriptFormat {
            get {
                return ResourceManager.GetString("PopUpIncorrectScriptFormat", resourceCulture);
            }
        }
        
        public static string PopupInputParameterIsNotANumber {
            get {
                return ResourceManager.GetString("PopupInputParameterIsNotANumber", resourceCulture);
            }
        }
        
        public static string PopupInputShouldBeAnInteger {
            get {
                return ResourceManager.GetString("PopupInputShouldBeAnInteger", resourceCulture);
            }
        }
        
        public static string PopupInputShouldBeBetween1And99999 {
            get {
                return ResourceManager.GetString("PopupInputShouldBeBetween1And99999", resourceCulture);
            }
        }
        
        public static string PopupInputShouldBeBetween1And999999 {
            get {
                return ResourceManager.GetString("PopupInputShouldBeBetween1And999999", resourceCulture);
            }
        }
        
        public static string PopUpInvalidFileFormat {
            get {
                return ResourceManager.GetString("PopUpInvalidFileFormat", resourceCulture);
            }
        }
        
        public static string PopUpInvalidLicenseOrLicenseNotFound {
            get {
                return ResourceManager.GetString("PopUpInvalidLicenseOrLicenseNotFound", resourceCulture);
            }
        }
        
        public static string PopUpInvalidTransformationMatrixFrameCouldNotBeCreated {
            get {
                return ResourceManager.GetString("PopUpInvalidTransformationMatrixFrameCouldNotBeCreated", resourceCulture);
            }
        }
        
        public static string PopUpIScanConnectionFailed {
            get {
                return ResourceManager.GetString("PopUpIScanConnectionFailed", resourceCulture);
            }
        }
        
        public static string PopUpIScanConnectionFailedBecauseOfLicensePermissionsPleaseCheckThatAnIScanLicenseDongleIsPluggedInAndThatItsValid {
            get {
                return ResourceManager.GetString("PopUpIScanConnectionFailedBecauseOfLicensePermissionsPleaseCheckThatAnIScanLicenseDongl" +
                        "eIsPluggedInAndThatItsValid", resourceCulture);
            }
        }
        
        public static string PopUpiScanConnectionFailedWouldYouLikeToUpdateTheLicenseRGFFile {
            get {
                return ResourceManager.GetString("PopUpiScanConnectionFailedWouldYouLikeToUpdateTheLicenseRGFFile", resourceCulture);
            }
        }
        
        public static string PopUpIScanUpdateLicenseFailed {
            get {
                return ResourceManager.GetString("PopUpIScanUpdateLicenseFailed", resourceCulture);
            }
        }
        
        public static string PopupIsNotAllSMRsRS {
            get {
                return ResourceManager.GetString("PopupIsNotAllSMRsRS", resourceCulture);
            }
        }
        
        public static string PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs {
            get {
                return ResourceManager.GetString("PopUpIsNotANumberOrAVariableThatContainsANumberItsValueIs", resourceCulture);
            }
        }
        
        public static string PopupIsNotStereoCameraParam {
            get {
                return ResourceManager.GetString("PopupIsNotStereoCameraParam", resourceCulture);
            }
        }
        
        public static string PopupIsNotTop3smr {
            get {
                return ResourceManager.GetString("PopupIsNotTop3smr", resourceCulture);
            }
        }
        
        public static string PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseCheckAndTryAgain {
            get {
                return ResourceManager.GetString("PopUpIsOpenedInAnotherApplicationOrThereIsNoEnoughSpaceOnDiskToWriteThisFilePleaseChec" +
                        "kAndTryAgain", resourceCulture);
            }
        }
        
        public static string PopupItemsAddedToTreeview {
            get {
                return ResourceManager.GetString("PopupItemsAddedToTreeview", resourceCulture);
            }
        }
        
        public static string PopupItemsDeletedFromTreeview {
            get {
                return ResourceManager.GetString("PopupItemsDeletedFromTreeview", resourceCulture);
            }
        }
        
        public static string PopupItsNotANumberNow {
            get {
                return ResourceManager.GetString("PopupItsNotANumberNow", resourceCulture);
            }
        }
        
        public static string PopUpixteVioMultiSMRMeasurementFailedWithError {
            get {
                return ResourceManager.GetString("PopUpixteVioMultiSMRMeasurementFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpJogByFailedWithError {
            get {
                return ResourceManager.GetString("PopUpJogByFailedWithError", resourceCulture);
            }
        }
        
        public static string PopUpLadarIsNotWarmedUpYet {
            get {
                return ResourceManager.GetString("PopUpLadarIsNotWarmedUpYet", resourceCulture);
            }
        }
        
        public static string PopUpLADARPathGenerationFailedPleaseCheckIfSearchFocusHasBeenCompleted {
            get {
                return ResourceManager.GetString("PopUpLADARPathGenerationFailedPleaseCheckIfSearchFocusHasBeenCompleted", resourceCulture);
            }
        }
        
        public static string PopUpLADARScalebarIFCFailedWith {
            get {
                return ResourceManager.GetString("PopUpLADARScalebarIFCFailedWith", resourceCulture);
            }
        }
        
        public static string PopUpLaserTrackerIsNotWarmedUpYet {
            get {
                return ResourceManager.GetString("PopUpLaserTrackerIsNotWarmedUpYet", resourceCulture);
            }
        }
        
        public static string PopUpLineIsParallelToThePlaneThisWillCauseBothPointsToBecomeTheSameAndTheLineWillBeInvalid {
            get {
                return ResourceManager.GetString("PopUpLineIsParallelToThePlaneThisWillCauseBothPointsToBecomeTheSameAndTheLineWillBeInval" +
                        "id", resourceCulture);
            }
        }
        
        public static string PopUpLoadingTimeToLoadThisProjectWillVaryBasedOnTheProjectSize {
            get {
                return ResourceManager.GetString("PopUpLoadingTimeToLoadThisProjectWillVaryBasedOnTheProjectSize", resourceCulture);
            }
        }
        
        public static string PopUpLooksLikeAMPProjectDirectory {
            get {
                return ResourceManager.GetString("PopUpLooksLikeAMPProjectDirectory", resourceCulture);
            }
        }
        
        public static string PopupLoopsNumberShouldBeAnInteger {
            get {
                return ResourceManager.GetString("PopupLoopsNumberShouldBeAnInteger", resourceCulture);
            }
        }
        
        public static string PopupLoopsShouldBeBetween1And100 {
            get {
                return ResourceManager.GetString("PopupLoopsShouldBeBetween1And100", resourceCulture);
            }
        }
        
        public static string PopUpLTStartSTSDynamicDataCollectionFailed {
            get {
                return ResourceManager.GetString("PopUpLTStartSTSDynamicDataCollectionFailed", resourceCulture);
            }
        }
        
        public static string PopUpLTStartTTLDataCollectionFailed {
            get {
                return ResourceManager.GetString("PopUpLTStartTTLDataCollectionFailed", resourceCulture);
            }
        }
        
        public static string PopUpLTStopTTLDataCollectionFailed {
            get {
                return ResourceManager.GetString("PopUpLTStopTTLDataCollectionFailed", resourceCulture);
            }
        }
        
        public static string PopUpLTSTSSinglePoint6DDataCollectionFailed {
            get {
                return ResourceManager.GetString("PopUpLTSTSSinglePoint6DDataCollectionFailed", resourceCulture);
            }
        }
        
        public static string PopupMakeABackupOfOldProject {
            get {
                return ResourceManager.GetString("PopupMakeABackupOfOldProject", resourceCulture);
            }
        }
        
        public static string PopupMakeABackupOfOldProjectFailed {
            get {
                return ResourceManager.GetString("PopupMakeABackupOfOldProjectFailed", resourceCulture);
            }
        }
        
        public static string PopUpMeasuredDataPartOfDPDelete {
            get {
                return ResourceManager.GetString("PopUpMeasuredDataPartOfDPDelete", resourceCulture);
            }
        }
        
        public static string PopUpMeasurementFailedNoixteVioResults {
            get {
                return ResourceManager.GetString("PopUpMeasurementFailedNoixteVioResults", resourceCulture);
            }
        }
        
        public static string PopUpMeasurementStopped {
            get {
                return ResourceManager.GetString("PopUpMeasurementStopped", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProAlignmentHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProAlignmentHandle", resourceCulture);
            }
        }
        
        public static string PopupMeasureProAnnotationStyleChange {
            get {
                return ResourceManager.GetString("PopupMeasureProAnnotationStyleChange", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProColorMapHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProColorMapHandle", resourceCulture);
            }
        }
        
        public static string PopupMeasureProCommTestHandle {
            get {
                return ResourceManager.GetString("PopupMeasureProCommTestHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProCompactModeHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProCompactModeHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProConstructFrameHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProConstructFrameHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProContructFrameHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProContructFrameHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProCrashHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProCrashHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProDataExportHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProDataExportHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProDataImportHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProDataImportHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProDoesntSupportSameNameWithDIfferentCasesPleaseRenameAgain {
            get {
                return ResourceManager.GetString("PopUpMeasureProDoesntSupportSameNameWithDIfferentCasesPleaseRenameAgain", resourceCulture);
            }
        }
        
        public static string PopupMeasureProDownsampleHandle {
            get {
                return ResourceManager.GetString("PopupMeasureProDownsampleHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProExtractFeatureHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProExtractFeatureHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProFeatureExtractionHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProFeatureExtractionHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProFeatureProbingHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProFeatureProbingHandle", resourceCulture);
            }
        }
        
        public static string PopupMeasureProFeatureProfileSettingHandle {
            get {
                return ResourceManager.GetString("PopupMeasureProFeatureProfileSettingHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProFileHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProFileHandle", resourceCulture);
            }
        }
        
        public static string PopupMeasureProGDTCalculationHandle {
            get {
                return ResourceManager.GetString("PopupMeasureProGDTCalculationHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProI360HeadHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProI360HeadHandle", resourceCulture);
            }
        }
        
        public static string PopupMeasureProImportWizardHandle {
            get {
                return ResourceManager.GetString("PopupMeasureProImportWizardHandle", resourceCulture);
            }
        }
        
        public static string PopupMeasureProInputHandle {
            get {
                return ResourceManager.GetString("PopupMeasureProInputHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProInspectionHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProInspectionHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProInstrumentHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProInstrumentHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProIScanHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProIScanHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProLADARHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProLADARHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProLADARi360IFCHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProLADARi360IFCHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProLicenseHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProLicenseHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProLinearRailHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProLinearRailHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProPickFeatureHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProPickFeatureHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProPLCHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProPLCHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProPolyWorksHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProPolyWorksHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProProGageHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProProGageHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProProjectHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProProjectHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProRapidScanHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProRapidScanHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProRobotHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProRobotHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProScriptHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProScriptHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProSelectionHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProSelectionHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProSettingsHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProSettingsHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProSPCHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProSPCHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProStatisticalAnalysisHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProStatisticalAnalysisHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeasureProTrackerHandle {
            get {
                return ResourceManager.GetString("PopUpMeasureProTrackerHandle", resourceCulture);
            }
        }
        
        public static string PopUpMeshNormalsLongOperation {
            get {
                return ResourceManager.GetString("PopUpMeshNormalsLongOperation", resourceCulture);
            }
        }
        
        public static string PopUpMessPleaseLockOnToProbeToContinue {
            get {
                return ResourceManager.GetString("PopUpMessPleaseLockOnToProbeToContinue", resourceCulture);
            }
        }
        
        public static string PopUpMessPleaseLockOnToSTSToContinue {
            get {
                return ResourceManager.GetString("PopUpMessPleaseLockOnToSTSToContinue", resourceCulture);
            }
        }
        
        public static string PopUpNewProjectWillOverwriteUnsavedData {
            get {
                return ResourceManager.GetString("PopUpNewProjectWillOverwriteUnsavedData", resourceCulture);
            }
        }
        
        public static string PopUpNoApplicableInstrumentFoundCannotBeginProcess {
            get {
                return ResourceManager.GetString("PopUpNoApplicableInstrumentFoundCannotBeginProcess", resourceCulture);
            }
        }
        
        public static string PopUpNoApplicableInstrumentFoundCannotEndProcess {
            get {
                return ResourceManager.GetString("PopUpNoApplicableInstrumentFoundCannotEndProcess", resourceCulture);
            }
        }
    }
}
