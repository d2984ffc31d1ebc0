namespace MeasurePro.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to The matrix from file is not a transformation matrix.
        /// </summary>
        public static string PopupTheMatrixFromFileIsNotATransformationMatrix {
            get {
                return ResourceManager.GetString("PopupTheMatrixFromFileIsNotATransformationMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Measured Datum feature size is not within the diameter tolerance and cannot be used..
        /// </summary>
        public static string PopupTheMeasuredDatumFeatureSizeIsNotWithinTheDiameterToleranceAndCannotBeUsed {
            get {
                return ResourceManager.GetString("PopupTheMeasuredDatumFeatureSizeIsNotWithinTheDiameterToleranceAndCannotBeUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The measured feature size is not within the diameter tolerance and cannot be used..
        /// </summary>
        public static string PopupTheMeasuredFeatureSizeIsNotWithinTheDiameterToleranceAndCannotBeUsed {
            get {
                return ResourceManager.GetString("PopupTheMeasuredFeatureSizeIsNotWithinTheDiameterToleranceAndCannotBeUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The old parameter is backed up in RSParameters.
        /// </summary>
        public static string PopupTheOldParameterIsBackedUpInRSParameters {
            get {
                return ResourceManager.GetString("PopupTheOldParameterIsBackedUpInRSParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The original object for this report item could not be found, possible reasons may be the renaming of the object in the tree or deletion of the object..
        /// </summary>
        public static string PopUpTheOriginalObjectForThisReportItemCouldNotBeFoundPossibleReasonsMayBeTheRenamingOfTheObjectInTheTreeOrDeletion {
            get {
                return ResourceManager.GetString("PopUpTheOriginalObjectForThisReportItemCouldNotBeFoundPossibleReasonsMayBeTheRenamingO" +
                        "fTheObjectInTheTreeOrDeletion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no tracker program in the package.
        /// </summary>
        public static string PopupThereIsNoTrackerProgramInThePackage {
            get {
                return ResourceManager.GetString("PopupThereIsNoTrackerProgramInThePackage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The robot module is not included in the present license. Please contact support to request the inclusion of the robot module..
        /// </summary>
        public static string PopUpTheRobotModuleIsNotIncluded {
            get {
                return ResourceManager.GetString("PopUpTheRobotModuleIsNotIncluded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to These items have been added by a known name.
        /// </summary>
        public static string PopupTheseItemsHaveBeenAddedByAKnownName {
            get {
                return ResourceManager.GetString("PopupTheseItemsHaveBeenAddedByAKnownName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected feature must have a linked nominal and measured features.
        /// </summary>
        public static string PopupTheSelectedFeatureMustHaveALinkedNominalAndMeasuredFeatures {
            get {
                return ResourceManager.GetString("PopupTheSelectedFeatureMustHaveALinkedNominalAndMeasuredFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected file {0} not found.
        /// </summary>
        public static string PopupTheSelectedFile {
            get {
                return ResourceManager.GetString("PopupTheSelectedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected parameter replaces the current RS 600 and SMRs parameter. The current parameter is automatically saved in the Previous RSParameters directory. Do you wish to proceed?.
        /// </summary>
        public static string PopupTheSelectedParameterReplaceTheCurrentAllSMRsRS {
            get {
                return ResourceManager.GetString("PopupTheSelectedParameterReplaceTheCurrentAllSMRsRS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected parameter replaces the current camera&apos;s calibration parameters. The current parameter is automatically saved in the Previous RSParameters directory. Do you wish to proceed?.
        /// </summary>
        public static string PopupTheSelectedParameterReplaceTheCurrentStereoCameraParam {
            get {
                return ResourceManager.GetString("PopupTheSelectedParameterReplaceTheCurrentStereoCameraParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Selected Parameter replaces the current RS 600 and Top 3 smrs. The current parameter(s) is backed up in RSParameters. Do you wish to proceed?.
        /// </summary>
        public static string PopupTheSelectedParameterReplaceTheCurrentTop3smr {
            get {
                return ResourceManager.GetString("PopupTheSelectedParameterReplaceTheCurrentTop3smr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This combination of datum features are not valid for creating a datum reference frame..
        /// </summary>
        public static string PopupThisCombinationOfDatumFeaturesIsNotValidForCreatingADatumReferenceFrame {
            get {
                return ResourceManager.GetString("PopupThisCombinationOfDatumFeaturesIsNotValidForCreatingADatumReferenceFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This datum combination is currently not supported.
        /// </summary>
        public static string PopupThisDatumCombinationIsCurrentlyNotSupported {
            get {
                return ResourceManager.GetString("PopupThisDatumCombinationIsCurrentlyNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This directory doesn&apos;t have an .apimp file. Please check and load again.
        /// </summary>
        public static string PopUpThisDirectoryDoesntHaveAn_apimpFilePleaseCheckAndLoadAgain {
            get {
                return ResourceManager.GetString("PopUpThisDirectoryDoesntHaveAn_apimpFilePleaseCheckAndLoadAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This project is already loaded.
        /// </summary>
        public static string PopUpThisProjectIsAlreadyLoaded {
            get {
                return ResourceManager.GetString("PopUpThisProjectIsAlreadyLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will change the style of all the Feature Annotations in the space right now..
        /// </summary>
        public static string PopupThisWillChangeTheStyleOfAllTheFeatureAnnotationsInTheSpaceRightNow {
            get {
                return ResourceManager.GetString("PopupThisWillChangeTheStyleOfAllTheFeatureAnnotationsInTheSpaceRightNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This will restore applicable settings back to default..
        /// </summary>
        public static string PopupThisWillRestoreApplicableSettingsBackToDefault {
            get {
                return ResourceManager.GetString("PopupThisWillRestoreApplicableSettingsBackToDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To fit a point, hold Ctrl and click on the desired point over point clouds or CAD..
        /// </summary>
        public static string PopUpToFitAPointHoldCtrlAndClickOnTheDesiredPointOverPointCloudsOrCAD {
            get {
                return ResourceManager.GetString("PopUpToFitAPointHoldCtrlAndClickOnTheDesiredPointOverPointCloudsOrCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Tru-Color will restart/load Tru-Color module. It takes time to complete. Do you want to proceed?.
        /// </summary>
        public static string PopUpToggelTruColorWarning {
            get {
                return ResourceManager.GetString("PopUpToggelTruColorWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tool Ball point cloud not generated, laser was blocked from at least one position. One possible resolution may be to shift the Tool Ball Point A to a different location..
        /// </summary>
        public static string PopUpToolBallPointcloudNotGenerated {
            get {
                return ResourceManager.GetString("PopUpToolBallPointcloudNotGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolball scan failed with error: .
        /// </summary>
        public static string PopUpToolballScanFailedWithError {
            get {
                return ResourceManager.GetString("PopUpToolballScanFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To use &apos;Greater than&apos;, both values must be numbers.
        /// </summary>
        public static string PopUpToUseGreaterThanBothValuesMustBeNumbers {
            get {
                return ResourceManager.GetString("PopUpToUseGreaterThanBothValuesMustBeNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To use &apos;Greater than or Equal&apos;, both values must be numbers.
        /// </summary>
        public static string PopUpToUseGreaterThanOrEqualBothValuesMustBeNumbers {
            get {
                return ResourceManager.GetString("PopUpToUseGreaterThanOrEqualBothValuesMustBeNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To use &apos;Less than or Equal&apos;, both values must be numbers.
        /// </summary>
        public static string PopUpToUseLessThanOrEqualBothValuesMustBeNumbers {
            get {
                return ResourceManager.GetString("PopUpToUseLessThanOrEqualBothValuesMustBeNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type a number.
        /// </summary>
        public static string PopupTypeANumber {
            get {
                return ResourceManager.GetString("PopupTypeANumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unsaved project of data is found. Do you wish to save the unsaved project and load it? If Yes, the project in current loaded session will be closed unsaved..
        /// </summary>
        public static string PopUpUnsavedProjectFoundWishToSaveAndLoad {
            get {
                return ResourceManager.GetString("PopUpUnsavedProjectFoundWishToSaveAndLoad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Level Operation failed..
        /// </summary>
        public static string PopUpVirtualLevelOperationFailed {
            get {
                return ResourceManager.GetString("PopUpVirtualLevelOperationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Level Operation failed with error: .
        /// </summary>
        public static string PopUpVirtualLevelOperationFailedWithError {
            get {
                return ResourceManager.GetString("PopUpVirtualLevelOperationFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to was created in a different Device Position wrt to Active Device Position .
        /// </summary>
        public static string PopUpWasCreatedInDifferentDevicePositionWRTToActiveDevicePosition {
            get {
                return ResourceManager.GetString("PopUpWasCreatedInDifferentDevicePositionWRTToActiveDevicePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to proceed?.
        /// </summary>
        public static string PopupWouldYouLikeToProceed {
            get {
                return ResourceManager.GetString("PopupWouldYouLikeToProceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong password entered .
        /// </summary>
        public static string PopUpWrongPasswordEntered {
            get {
                return ResourceManager.GetString("PopUpWrongPasswordEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes, to kill other instances.
        /// </summary>
        public static string PopupYesToKillOtherInstances {
            get {
                return ResourceManager.GetString("PopupYesToKillOtherInstances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User name cannot be empty, please enter valid user name and retry. .
        /// </summary>
        public static string PopuUpUserNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("PopuUpUserNameCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PRC.
        /// </summary>
        public static string PRC {
            get {
                return ResourceManager.GetString("PRC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Extract Features.
        /// </summary>
        public static string PrefAdvancedSettingsAutoExtractFeatures {
            get {
                return ResourceManager.GetString("PrefAdvancedSettingsAutoExtractFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD Import Tessellation.
        /// </summary>
        public static string PrefAdvancedSettingsCADImport {
            get {
                return ResourceManager.GetString("PrefAdvancedSettingsCADImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract Tessellation.
        /// </summary>
        public static string PrefAdvancedSettingsExtractTessellation {
            get {
                return ResourceManager.GetString("PrefAdvancedSettingsExtractTessellation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tessellation Chord Length.
        /// </summary>
        public static string PrefAdvancedSettingsTessellationChordLength {
            get {
                return ResourceManager.GetString("PrefAdvancedSettingsTessellationChordLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Annotation Information.
        /// </summary>
        public static string PrefAnnotationInformation {
            get {
                return ResourceManager.GetString("PrefAnnotationInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Basic Info.
        /// </summary>
        public static string PrefAnnotationInformationBasicInfo {
            get {
                return ResourceManager.GetString("PrefAnnotationInformationBasicInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Name Only.
        /// </summary>
        public static string PrefAnnotationInformationItemNameOnly {
            get {
                return ResourceManager.GetString("PrefAnnotationInformationItemNameOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Annotation Size.
        /// </summary>
        public static string PrefAnnotationSize {
            get {
                return ResourceManager.GetString("PrefAnnotationSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Large.
        /// </summary>
        public static string PrefAnnotationSizeLarge {
            get {
                return ResourceManager.GetString("PrefAnnotationSizeLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium.
        /// </summary>
        public static string PrefAnnotationSizeMedium {
            get {
                return ResourceManager.GetString("PrefAnnotationSizeMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Small.
        /// </summary>
        public static string PrefAnnotationSizeSmall {
            get {
                return ResourceManager.GetString("PrefAnnotationSizeSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Extracted Feature Fitting Type.
        /// </summary>
        public static string PrefAutoFeatureExtractFittingType {
            get {
                return ResourceManager.GetString("PrefAutoFeatureExtractFittingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Live Project.
        /// </summary>
        public static string PrefAutoSaveEnable {
            get {
                return ResourceManager.GetString("PrefAutoSaveEnable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Project Frequency.
        /// </summary>
        public static string PrefAutoSaveFrequency {
            get {
                return ResourceManager.GetString("PrefAutoSaveFrequency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Base Font Size.
        /// </summary>
        public static string PrefBaseFontSize {
            get {
                return ResourceManager.GetString("PrefBaseFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD Inspection ColorMap Min Max Thresholds.
        /// </summary>
        public static string PrefCADInspectionColorMapMinMaxThresholds {
            get {
                return ResourceManager.GetString("PrefCADInspectionColorMapMinMaxThresholds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculate Boundary.
        /// </summary>
        public static string PrefCalculateBoundary {
            get {
                return ResourceManager.GetString("PrefCalculateBoundary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculate Grid.
        /// </summary>
        public static string PrefCalculateGrid {
            get {
                return ResourceManager.GetString("PrefCalculateGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculate Mesh.
        /// </summary>
        public static string PrefCalculateMesh {
            get {
                return ResourceManager.GetString("PrefCalculateMesh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cell Size.
        /// </summary>
        public static string PrefCellSize {
            get {
                return ResourceManager.GetString("PrefCellSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compact Mode Only On Startup.
        /// </summary>
        public static string PrefCompactModeOnlyOnStartup {
            get {
                return ResourceManager.GetString("PrefCompactModeOnlyOnStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coodinate System.
        /// </summary>
        public static string PrefCoodinateSystem {
            get {
                return ResourceManager.GetString("PrefCoodinateSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Normals Viz Settings.
        /// </summary>
        public static string PrefDefaultNormalsVizSettings {
            get {
                return ResourceManager.GetString("PrefDefaultNormalsVizSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Point Clouds Color.
        /// </summary>
        public static string PrefDefaultPointCloudsColor {
            get {
                return ResourceManager.GetString("PrefDefaultPointCloudsColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Depth Of Field Control.
        /// </summary>
        public static string PrefDepthOfFieldControl {
            get {
                return ResourceManager.GetString("PrefDepthOfFieldControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Auto Fit View Entirely.
        /// </summary>
        public static string PrefDisableAutoFitViewEntirely {
            get {
                return ResourceManager.GetString("PrefDisableAutoFitViewEntirely", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable Auto Fit View While Scanning.
        /// </summary>
        public static string PrefDisableAutoFitViewWhileScanning {
            get {
                return ResourceManager.GetString("PrefDisableAutoFitViewWhileScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Feature Annotations.
        /// </summary>
        public static string PrefDisplayFeatureAnnotations {
            get {
                return ResourceManager.GetString("PrefDisplayFeatureAnnotations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Floor.
        /// </summary>
        public static string PrefDisplayFloor {
            get {
                return ResourceManager.GetString("PrefDisplayFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Instrument Laser Viz.
        /// </summary>
        public static string PrefDisplayInstrumentLaserViz {
            get {
                return ResourceManager.GetString("PrefDisplayInstrumentLaserViz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Mesh Normals.
        /// </summary>
        public static string PrefDisplayMeshNormals {
            get {
                return ResourceManager.GetString("PrefDisplayMeshNormals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display PointCloud Normals.
        /// </summary>
        public static string PrefDisplayPointCloudNormals {
            get {
                return ResourceManager.GetString("PrefDisplayPointCloudNormals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Detailed Logs.
        /// </summary>
        public static string PrefEnableDetailedLogs {
            get {
                return ResourceManager.GetString("PrefEnableDetailedLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable following detiled log files, excluding App_.log in AppData\Roaming\MeasurePro\Logs folder.
        /// </summary>
        public static string PrefEnableDetailedLogsTT {
            get {
                return ResourceManager.GetString("PrefEnableDetailedLogsTT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Unsaved Project Check After Start.
        /// </summary>
        public static string PrefEnableUnsavedProjectCheckAfterStart {
            get {
                return ResourceManager.GetString("PrefEnableUnsavedProjectCheckAfterStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure Pro Preferences.
        /// </summary>
        public static string Preferences {
            get {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GD&amp;T Tolerance.
        /// </summary>
        public static string PrefGDTTolerance {
            get {
                return ResourceManager.GetString("PrefGDTTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interpolation.
        /// </summary>
        public static string PrefInterpolation {
            get {
                return ResourceManager.GetString("PrefInterpolation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Previous 3DVisualizer Camera Location With Project.
        /// </summary>
        public static string PrefLoadPrevious3DVisualizerCameraLocationWithProject {
            get {
                return ResourceManager.GetString("PrefLoadPrevious3DVisualizerCameraLocationWithProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mute System Sounds.
        /// </summary>
        public static string PrefMuteSounds {
            get {
                return ResourceManager.GetString("PrefMuteSounds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turn off Measure Pro beep sounds while running in the application..
        /// </summary>
        public static string PrefMuteSoundsTT {
            get {
                return ResourceManager.GetString("PrefMuteSoundsTT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No. of Neighbors.
        /// </summary>
        public static string PrefNumberOfNeighbors {
            get {
                return ResourceManager.GetString("PrefNumberOfNeighbors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numeric Display Precision.
        /// </summary>
        public static string PrefNumericDisplayPrecision {
            get {
                return ResourceManager.GetString("PrefNumericDisplayPrecision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trailing Digits - Angle (Radian).
        /// </summary>
        public static string PrefNumericDisplayPrecisionAngle {
            get {
                return ResourceManager.GetString("PrefNumericDisplayPrecisionAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trailing Digits - Orientation/Alignment (Radian).
        /// </summary>
        public static string PrefNumericDisplayPrecisionOrientation {
            get {
                return ResourceManager.GetString("PrefNumericDisplayPrecisionOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameter Directory.
        /// </summary>
        public static string PrefParameterDirectory {
            get {
                return ResourceManager.GetString("PrefParameterDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PointCloud Color Map Filtering Colors.
        /// </summary>
        public static string PrefPointCloudColorMapFilteringColors {
            get {
                return ResourceManager.GetString("PrefPointCloudColorMapFilteringColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PointCloud Visual Selection Type.
        /// </summary>
        public static string PrefPointCloudSelectionType {
            get {
                return ResourceManager.GetString("PrefPointCloudSelectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polyworks .exe Directory.
        /// </summary>
        public static string PrefPolyWorks_exeDirectory {
            get {
                return ResourceManager.GetString("PrefPolyWorks_exeDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polyworks Version.
        /// </summary>
        public static string PrefPolyWorksVersion {
            get {
                return ResourceManager.GetString("PrefPolyWorksVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Python .exe Directory.
        /// </summary>
        public static string PrefPython_exeDirectory {
            get {
                return ResourceManager.GetString("PrefPython_exeDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample PointCloud Percentage.
        /// </summary>
        public static string PrefSamplePointCloudsPercentage {
            get {
                return ResourceManager.GetString("PrefSamplePointCloudsPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Feature Normals In Viz.
        /// </summary>
        public static string PrefShowFeatureNormalsInViz {
            get {
                return ResourceManager.GetString("PrefShowFeatureNormalsInViz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tolerance Angle.
        /// </summary>
        public static string PrefToleranceAngle {
            get {
                return ResourceManager.GetString("PrefToleranceAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Different Colors For PointClouds.
        /// </summary>
        public static string PrefUseDifferentColorsForPointClouds {
            get {
                return ResourceManager.GetString("PrefUseDifferentColorsForPointClouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Gradient Color.
        /// </summary>
        public static string PrefUseGradientColor {
            get {
                return ResourceManager.GetString("PrefUseGradientColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show colorful point clouds by grouping the point cloud in range of height. Restart is required after making changes..
        /// </summary>
        public static string PrefUseGradientColorTT {
            get {
                return ResourceManager.GetString("PrefUseGradientColorTT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use True Colors For PointClouds.
        /// </summary>
        public static string PrefUseTrueColorsForPointClouds {
            get {
                return ResourceManager.GetString("PrefUseTrueColorsForPointClouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visualizer Background Color.
        /// </summary>
        public static string PrefVisualizerBackgroundColor {
            get {
                return ResourceManager.GetString("PrefVisualizerBackgroundColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview.
        /// </summary>
        public static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe.
        /// </summary>
        public static string Probe {
            get {
                return ResourceManager.GetString("Probe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe Point.
        /// </summary>
        public static string ProbePoint {
            get {
                return ResourceManager.GetString("ProbePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe Scan.
        /// </summary>
        public static string ProbeScan {
            get {
                return ResourceManager.GetString("ProbeScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probing.
        /// </summary>
        public static string Probing {
            get {
                return ResourceManager.GetString("Probing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ProGAGE.
        /// </summary>
        public static string ProGAGE {
            get {
                return ResourceManager.GetString("ProGAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ProGage Point Group.
        /// </summary>
        public static string ProGagePointGroup {
            get {
                return ResourceManager.GetString("ProGagePointGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Program.
        /// </summary>
        public static string Program {
            get {
                return ResourceManager.GetString("Program", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project.
        /// </summary>
        public static string Project {
            get {
                return ResourceManager.GetString("Project", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Drill.
        /// </summary>
        public static string ProjectSaveFailed {
            get {
                return ResourceManager.GetString("ProjectSaveFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Properties.
        /// </summary>
        public static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Psi.
        /// </summary>
        public static string Psi {
            get {
                return ResourceManager.GetString("Psi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quit.
        /// </summary>
        public static string Quit {
            get {
                return ResourceManager.GetString("Quit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to QVC.
        /// </summary>
        public static string QVC {
            get {
                return ResourceManager.GetString("QVC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radian.
        /// </summary>
        public static string Radian {
            get {
                return ResourceManager.GetString("Radian", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radian.
        /// </summary>
        public static string RadianCaps {
            get {
                return ResourceManager.GetString("RadianCaps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radian+.
        /// </summary>
        public static string RadianPlus {
            get {
                return ResourceManager.GetString("RadianPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radian Pro.
        /// </summary>
        public static string RadianPro {
            get {
                return ResourceManager.GetString("RadianPro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range.
        /// </summary>
        public static string Range {
            get {
                return ResourceManager.GetString("Range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rapid Scan.
        /// </summary>
        public static string RapidScan {
            get {
                return ResourceManager.GetString("RapidScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Real time Data.
        /// </summary>
        public static string RealTimeData {
            get {
                return ResourceManager.GetString("RealTimeData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recent.
        /// </summary>
        public static string Recent {
            get {
                return ResourceManager.GetString("Recent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Record.
        /// </summary>
        public static string Record {
            get {
                return ResourceManager.GetString("Record", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recover Corrupted Project.
        /// </summary>
        public static string RecoverCorruptedProject {
            get {
                return ResourceManager.GetString("RecoverCorruptedProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectangle.
        /// </summary>
        public static string Rectangle {
            get {
                return ResourceManager.GetString("Rectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectangle Area.
        /// </summary>
        public static string RectangleArea {
            get {
                return ResourceManager.GetString("RectangleArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectangle Axis.
        /// </summary>
        public static string RectangleAxis {
            get {
                return ResourceManager.GetString("RectangleAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rectangle Normal.
        /// </summary>
        public static string RectangleNormal {
            get {
                return ResourceManager.GetString("RectangleNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationships.
        /// </summary>
        public static string Relationships {
            get {
                return ResourceManager.GetString("Relationships", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Release Notes.
        /// </summary>
        public static string ReleaseNotes {
            get {
                return ResourceManager.GetString("ReleaseNotes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename.
        /// </summary>
        public static string Rename {
            get {
                return ResourceManager.GetString("Rename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repeat.
        /// </summary>
        public static string Repeat {
            get {
                return ResourceManager.GetString("Repeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        public static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add To New Report.
        /// </summary>
        public static string ReportAddToNewReport {
            get {
                return ResourceManager.GetString("ReportAddToNewReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment Frame Name.
        /// </summary>
        public static string ReportAlignmentFrameName {
            get {
                return ResourceManager.GetString("ReportAlignmentFrameName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apex Angle.
        /// </summary>
        public static string ReportApexAngle {
            get {
                return ResourceManager.GetString("ReportApexAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BottomLeft.
        /// </summary>
        public static string ReportBottomLeft {
            get {
                return ResourceManager.GetString("ReportBottomLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BottomRight.
        /// </summary>
        public static string ReportBottomRight {
            get {
                return ResourceManager.GetString("ReportBottomRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cm.
        /// </summary>
        public static string ReportCm {
            get {
                return ResourceManager.GetString("ReportCm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cmk.
        /// </summary>
        public static string ReportCmk {
            get {
                return ResourceManager.GetString("ReportCmk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Combine Plots.
        /// </summary>
        public static string ReportCombinePlots {
            get {
                return ResourceManager.GetString("ReportCombinePlots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Control.
        /// </summary>
        public static string ReportControl {
            get {
                return ResourceManager.GetString("ReportControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ControlProp.
        /// </summary>
        public static string ReportControlProp {
            get {
                return ResourceManager.GetString("ReportControlProp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coordinate Frame.
        /// </summary>
        public static string ReportCoordinateFrame {
            get {
                return ResourceManager.GetString("ReportCoordinateFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Coordinate Frame Name.
        /// </summary>
        public static string ReportCoordinateFrameName {
            get {
                return ResourceManager.GetString("ReportCoordinateFrameName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cp.
        /// </summary>
        public static string ReportCp {
            get {
                return ResourceManager.GetString("ReportCp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cpk.
        /// </summary>
        public static string ReportCpk {
            get {
                return ResourceManager.GetString("ReportCpk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creation Time.
        /// </summary>
        public static string ReportCreationTime {
            get {
                return ResourceManager.GetString("ReportCreationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ■ Default User Details Radian, RadianPlus.
        /// </summary>
        public static string ReportDefaultUserDetails {
            get {
                return ResourceManager.GetString("ReportDefaultUserDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev.
        /// </summary>
        public static string ReportDev {
            get {
                return ResourceManager.GetString("ReportDev", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deviation LSL USL Lines.
        /// </summary>
        public static string ReportDeviationLSLUSLLines {
            get {
                return ResourceManager.GetString("ReportDeviationLSLUSLLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deviation Statistics.
        /// </summary>
        public static string ReportDeviationStatistics {
            get {
                return ResourceManager.GetString("ReportDeviationStatistics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Position.
        /// </summary>
        public static string ReportDevicePosition {
            get {
                return ResourceManager.GetString("ReportDevicePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Diameter.
        /// </summary>
        public static string ReportDiameter {
            get {
                return ResourceManager.GetString("ReportDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distance To Apex.
        /// </summary>
        public static string ReportDistanceToApex {
            get {
                return ResourceManager.GetString("ReportDistanceToApex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string ReportEmail {
            get {
                return ResourceManager.GetString("ReportEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fit Points.
        /// </summary>
        public static string ReportFitPoints {
            get {
                return ResourceManager.GetString("ReportFitPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generated on.
        /// </summary>
        public static string ReportGeneratedOn {
            get {
                return ResourceManager.GetString("ReportGeneratedOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Graph.
        /// </summary>
        public static string ReportGraph {
            get {
                return ResourceManager.GetString("ReportGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Graph Title.
        /// </summary>
        public static string ReportGraphTitle {
            get {
                return ResourceManager.GetString("ReportGraphTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height.
        /// </summary>
        public static string ReportHeight {
            get {
                return ResourceManager.GetString("ReportHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Dots.
        /// </summary>
        public static string ReportIncludeDots {
            get {
                return ResourceManager.GetString("ReportIncludeDots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include dots to represent data points in all diagram types.
        /// </summary>
        public static string ReportIncludeDotsTooltip {
            get {
                return ResourceManager.GetString("ReportIncludeDotsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Item Name Labels.
        /// </summary>
        public static string ReportIncludeItemNameLabels {
            get {
                return ResourceManager.GetString("ReportIncludeItemNameLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Lines.
        /// </summary>
        public static string ReportIncludeLines {
            get {
                return ResourceManager.GetString("ReportIncludeLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include lines to connect data points in all diagram types.
        /// </summary>
        public static string ReportIncludeLinesTooltip {
            get {
                return ResourceManager.GetString("ReportIncludeLinesTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is Deviation.
        /// </summary>
        public static string ReportIsDeviation {
            get {
                return ResourceManager.GetString("ReportIsDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Name.
        /// </summary>
        public static string ReportItemName {
            get {
                return ResourceManager.GetString("ReportItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Number.
        /// </summary>
        public static string ReportItemNumber {
            get {
                return ResourceManager.GetString("ReportItemNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Items.
        /// </summary>
        public static string ReportItems {
            get {
                return ResourceManager.GetString("ReportItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Type.
        /// </summary>
        public static string ReportItemType {
            get {
                return ResourceManager.GetString("ReportItemType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Legend Location.
        /// </summary>
        public static string ReportLegendLocation {
            get {
                return ResourceManager.GetString("ReportLegendLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length Unit.
        /// </summary>
        public static string ReportLengthUnit {
            get {
                return ResourceManager.GetString("ReportLengthUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LSL.
        /// </summary>
        public static string ReportLSL {
            get {
                return ResourceManager.GetString("ReportLSL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lower specification limit.
        /// </summary>
        public static string ReportLSLTooltip {
            get {
                return ResourceManager.GetString("ReportLSLTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LSL USL Lines.
        /// </summary>
        public static string ReportLSLUSLLines {
            get {
                return ResourceManager.GetString("ReportLSLUSLLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LSLX.
        /// </summary>
        public static string ReportLSLX {
            get {
                return ResourceManager.GetString("ReportLSLX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LSLY.
        /// </summary>
        public static string ReportLSLY {
            get {
                return ResourceManager.GetString("ReportLSLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LSLZ.
        /// </summary>
        public static string ReportLSLZ {
            get {
                return ResourceManager.GetString("ReportLSLZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mea.
        /// </summary>
        public static string ReportMea {
            get {
                return ResourceManager.GetString("ReportMea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure Pro Report.
        /// </summary>
        public static string ReportMeasureProReport {
            get {
                return ResourceManager.GetString("ReportMeasureProReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nom.
        /// </summary>
        public static string ReportNom {
            get {
                return ResourceManager.GetString("ReportNom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Item.
        /// </summary>
        public static string ReportNominalItem {
            get {
                return ResourceManager.GetString("ReportNominalItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number Of Items.
        /// </summary>
        public static string ReportNumberOfItems {
            get {
                return ResourceManager.GetString("ReportNumberOfItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operator.
        /// </summary>
        public static string ReportOperator {
            get {
                return ResourceManager.GetString("ReportOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organization.
        /// </summary>
        public static string ReportOrganization {
            get {
                return ResourceManager.GetString("ReportOrganization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Organization Logo.
        /// </summary>
        public static string ReportOrganizationLogo {
            get {
                return ResourceManager.GetString("ReportOrganizationLogo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other X Axis.
        /// </summary>
        public static string ReportOtherXAxis {
            get {
                return ResourceManager.GetString("ReportOtherXAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part Name.
        /// </summary>
        public static string ReportPartName {
            get {
                return ResourceManager.GetString("ReportPartName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Part Number.
        /// </summary>
        public static string ReportPartNumber {
            get {
                return ResourceManager.GetString("ReportPartNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Per Out of Tol.
        /// </summary>
        public static string ReportPerOutTol {
            get {
                return ResourceManager.GetString("ReportPerOutTol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Per Within Tol.
        /// </summary>
        public static string ReportPerWithinTol {
            get {
                return ResourceManager.GetString("ReportPerWithinTol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pp.
        /// </summary>
        public static string ReportPp {
            get {
                return ResourceManager.GetString("ReportPp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ppk.
        /// </summary>
        public static string ReportPpk {
            get {
                return ResourceManager.GetString("ReportPpk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview Graph.
        /// </summary>
        public static string ReportPreviewGraph {
            get {
                return ResourceManager.GetString("ReportPreviewGraph", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preview Table.
        /// </summary>
        public static string ReportPreviewTable {
            get {
                return ResourceManager.GetString("ReportPreviewTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationship Name.
        /// </summary>
        public static string ReportRelationshipName {
            get {
                return ResourceManager.GetString("ReportRelationshipName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RMS.
        /// </summary>
        public static string ReportRMS {
            get {
                return ResourceManager.GetString("ReportRMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RMS Error.
        /// </summary>
        public static string ReportRMSError {
            get {
                return ResourceManager.GetString("ReportRMSError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation.
        /// </summary>
        public static string ReportRotation {
            get {
                return ResourceManager.GetString("ReportRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Items.
        /// </summary>
        public static string ReportSelectItems {
            get {
                return ResourceManager.GetString("ReportSelectItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Specification Limits.
        /// </summary>
        public static string ReportSpecificationLimits {
            get {
                return ResourceManager.GetString("ReportSpecificationLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statistical Analysis.
        /// </summary>
        public static string ReportStatisticalAnalysis {
            get {
                return ResourceManager.GetString("ReportStatisticalAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statistics Controls.
        /// </summary>
        public static string ReportStatisticsControls {
            get {
                return ResourceManager.GetString("ReportStatisticsControls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statistics Table.
        /// </summary>
        public static string ReportStatisticsTable {
            get {
                return ResourceManager.GetString("ReportStatisticsTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Statistic Type.
        /// </summary>
        public static string ReportStatisticType {
            get {
                return ResourceManager.GetString("ReportStatisticType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard Deviation.
        /// </summary>
        public static string ReportStdDevError {
            get {
                return ResourceManager.GetString("ReportStdDevError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tol.
        /// </summary>
        public static string ReportTol {
            get {
                return ResourceManager.GetString("ReportTol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upper specification limit.
        /// </summary>
        public static string ReportTooltip {
            get {
                return ResourceManager.GetString("ReportTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transformation Matrix.
        /// </summary>
        public static string ReportTransformationMatrix {
            get {
                return ResourceManager.GetString("ReportTransformationMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translation.
        /// </summary>
        public static string ReportTranslation {
            get {
                return ResourceManager.GetString("ReportTranslation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update All.
        /// </summary>
        public static string ReportUpdateAll {
            get {
                return ResourceManager.GetString("ReportUpdateAll", resourceCulture);
            }
        }
    }
}
