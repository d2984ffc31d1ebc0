namespace MeasurePro.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Line Length (pixels).
        /// </summary>
        public static string DialogueMinimumLineLengthPixels {
            get {
                return ResourceManager.GetString("DialogueMinimumLineLengthPixels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Number of Contained Points.
        /// </summary>
        public static string DialogueMinimumNumberOfContainedPoints {
            get {
                return ResourceManager.GetString("DialogueMinimumNumberOfContainedPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Vertical Lift Height.
        /// </summary>
        public static string DialogueMinimumVerticalLiftHeightText {
            get {
                return ResourceManager.GetString("DialogueMinimumVerticalLiftHeightText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mirrored.
        /// </summary>
        public static string DialogueMirrored {
            get {
                return ResourceManager.GetString("DialogueMirrored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mirrored Plane.
        /// </summary>
        public static string DialogueMirroredPlane {
            get {
                return ResourceManager.GetString("DialogueMirroredPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More.
        /// </summary>
        public static string DialogueMore {
            get {
                return ResourceManager.GetString("DialogueMore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More Edges 2.
        /// </summary>
        public static string DialogueMoreEdges2 {
            get {
                return ResourceManager.GetString("DialogueMoreEdges2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Visualization Window.
        /// </summary>
        public static string DialogueMoveVisualizationWindow {
            get {
                return ResourceManager.GetString("DialogueMoveVisualizationWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moving Average Filter Size.
        /// </summary>
        public static string DialogueMovingAverageFilterSize {
            get {
                return ResourceManager.GetString("DialogueMovingAverageFilterSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moving &apos;waiting for stable&apos;.
        /// </summary>
        public static string DialogueMovingWaitingForStable {
            get {
                return ResourceManager.GetString("DialogueMovingWaitingForStable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multi-Line Crossed Laser.
        /// </summary>
        public static string DialogueMultiLineCrossedLaser {
            get {
                return ResourceManager.GetString("DialogueMultiLineCrossedLaser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multi-Line Parallel Laser.
        /// </summary>
        public static string DialogueMultiLineParallelLaser {
            get {
                return ResourceManager.GetString("DialogueMultiLineParallelLaser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NA.
        /// </summary>
        public static string DialogueNA {
            get {
                return ResourceManager.GetString("DialogueNA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Feature Profile with Current Parameters.
        /// </summary>
        public static string DialogueNewFeatureProfileWithCurrentParameters {
            get {
                return ResourceManager.GetString("DialogueNewFeatureProfileWithCurrentParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Project Data Retention Policy.
        /// </summary>
        public static string DialogueNewProjectRetentionPolicy {
            get {
                return ResourceManager.GetString("DialogueNewProjectRetentionPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Project Save Location.
        /// </summary>
        public static string DialogueNewProjectSaveLocation {
            get {
                return ResourceManager.GetString("DialogueNewProjectSaveLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Length.
        /// </summary>
        public static string DialogueNominalLength {
            get {
                return ResourceManager.GetString("DialogueNominalLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Pointclouds.
        /// </summary>
        public static string DialogueNominalPointclouds {
            get {
                return ResourceManager.GetString("DialogueNominalPointclouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nom X.
        /// </summary>
        public static string DialogueNomX {
            get {
                return ResourceManager.GetString("DialogueNomX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nom Y.
        /// </summary>
        public static string DialogueNomY {
            get {
                return ResourceManager.GetString("DialogueNomY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nom Z.
        /// </summary>
        public static string DialogueNomZ {
            get {
                return ResourceManager.GetString("DialogueNomZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal Available.
        /// </summary>
        public static string DialogueNormalAvailable {
            get {
                return ResourceManager.GetString("DialogueNormalAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normalize Cost.
        /// </summary>
        public static string DialogueNormalizeCost {
            get {
                return ResourceManager.GetString("DialogueNormalizeCost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Finished.
        /// </summary>
        public static string DialogueNotFinished {
            get {
                return ResourceManager.GetString("DialogueNotFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Dots Images.
        /// </summary>
        public static string DialogueNumberOfDotsImages {
            get {
                return ResourceManager.GetString("DialogueNumberOfDotsImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Exposures.
        /// </summary>
        public static string DialogueNumberOfExposures {
            get {
                return ResourceManager.GetString("DialogueNumberOfExposures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Line Images.
        /// </summary>
        public static string DialogueNumberOfLineImages {
            get {
                return ResourceManager.GetString("DialogueNumberOfLineImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Loops.
        /// </summary>
        public static string DialogueNumberOfLoops {
            get {
                return ResourceManager.GetString("DialogueNumberOfLoops", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Points.
        /// </summary>
        public static string DialogueNumberOfPoints {
            get {
                return ResourceManager.GetString("DialogueNumberOfPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Selected Device Positions.
        /// </summary>
        public static string DialogueNumberOfSelectedDevicePositions {
            get {
                return ResourceManager.GetString("DialogueNumberOfSelectedDevicePositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Disparity.
        /// </summary>
        public static string DialogueNumDisparity {
            get {
                return ResourceManager.GetString("DialogueNumDisparity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numerical.
        /// </summary>
        public static string DialogueNumerical {
            get {
                return ResourceManager.GetString("DialogueNumerical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Select Device Position.
        /// </summary>
        public static string DialogueNumSelectDevicePosition {
            get {
                return ResourceManager.GetString("DialogueNumSelectDevicePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nut/Hole Detection.
        /// </summary>
        public static string DialogueNutHoleDetection {
            get {
                return ResourceManager.GetString("DialogueNutHoleDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object Index.
        /// </summary>
        public static string DialogueObjectIndex {
            get {
                return ResourceManager.GetString("DialogueObjectIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline.
        /// </summary>
        public static string DialogueOffline {
            get {
                return ResourceManager.GetString("DialogueOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset Value.
        /// </summary>
        public static string DialogueOffsetValue {
            get {
                return ResourceManager.GetString("DialogueOffsetValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Online.
        /// </summary>
        public static string DialogueOnline {
            get {
                return ResourceManager.GetString("DialogueOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open License Info.
        /// </summary>
        public static string DialogueOpenLicenseInfo {
            get {
                return ResourceManager.GetString("DialogueOpenLicenseInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Logs.
        /// </summary>
        public static string DialogueOpenLogs {
            get {
                return ResourceManager.GetString("DialogueOpenLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the Parameter Directory in Explorer.
        /// </summary>
        public static string DialogueOpenParameterDirectoryInExplorer {
            get {
                return ResourceManager.GetString("DialogueOpenParameterDirectoryInExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Project Directory in Explorer.
        /// </summary>
        public static string DialogueOpenProjectDirectoryInExplorer {
            get {
                return ResourceManager.GetString("DialogueOpenProjectDirectoryInExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Recent File Directory in Explorer.
        /// </summary>
        public static string DialogueOpenRecentFileDirectoryInExplorer {
            get {
                return ResourceManager.GetString("DialogueOpenRecentFileDirectoryInExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the Recent File in Explorer.
        /// </summary>
        public static string DialogueOpenRecentFileInExplorer {
            get {
                return ResourceManager.GetString("DialogueOpenRecentFileInExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the Backup.
        /// </summary>
        public static string DialogueOpenTheBackup {
            get {
                return ResourceManager.GetString("DialogueOpenTheBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation.
        /// </summary>
        public static string DialogueOperation {
            get {
                return ResourceManager.GetString("DialogueOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation Mode.
        /// </summary>
        public static string DialogueOperationMode {
            get {
                return ResourceManager.GetString("DialogueOperationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Origin Point.
        /// </summary>
        public static string DialogueOriginPoint {
            get {
                return ResourceManager.GetString("DialogueOriginPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outer Neg4.
        /// </summary>
        public static string DialogueOuterNeg4 {
            get {
                return ResourceManager.GetString("DialogueOuterNeg4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outlier Rejection.
        /// </summary>
        public static string DialogueOutlierRejection {
            get {
                return ResourceManager.GetString("DialogueOutlierRejection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outlier Removal Method.
        /// </summary>
        public static string DialogueOutlierRemovalMethod {
            get {
                return ResourceManager.GetString("DialogueOutlierRemovalMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Disparity.
        /// </summary>
        public static string DialogueOutputDisparity {
            get {
                return ResourceManager.GetString("DialogueOutputDisparity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output the GPU Time.
        /// </summary>
        public static string DialogueOutputGPUTime {
            get {
                return ResourceManager.GetString("DialogueOutputGPUTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overlap Holes Eliminate.
        /// </summary>
        public static string DialogueOverlapHolesEliminate {
            get {
                return ResourceManager.GetString("DialogueOverlapHolesEliminate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pan only horizontally or vertically on the statistics.
        /// </summary>
        public static string DialoguePanOnlyHorizontallyOrVerticallyOnStatPlot {
            get {
                return ResourceManager.GetString("DialoguePanOnlyHorizontallyOrVerticallyOnStatPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel Split Block.
        /// </summary>
        public static string DialogueParallelSplitBlock {
            get {
                return ResourceManager.GetString("DialogueParallelSplitBlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parity.
        /// </summary>
        public static string DialogueParity {
            get {
                return ResourceManager.GetString("DialogueParity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parks the LADAR at its Home Position After The Scan.
        /// </summary>
        public static string DialogueParksLADARAtHomePositionAfterScan {
            get {
                return ResourceManager.GetString("DialogueParksLADARAtHomePositionAfterScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        public static string DialoguePassword {
            get {
                return ResourceManager.GetString("DialoguePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Photogrammetry Match Threshold.
        /// </summary>
        public static string DialoguePhotogrammetryMatchThreshold {
            get {
                return ResourceManager.GetString("DialoguePhotogrammetryMatchThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pitch.
        /// </summary>
        public static string DialoguePitch {
            get {
                return ResourceManager.GetString("DialoguePitch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Planar.
        /// </summary>
        public static string DialoguePlanar {
            get {
                return ResourceManager.GetString("DialoguePlanar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC Type.
        /// </summary>
        public static string DialoguePLCType {
            get {
                return ResourceManager.GetString("DialoguePLCType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Choose Feature Types to be exported in the XML file..
        /// </summary>
        public static string DialoguePleaseChooseFeatureTypesToBeExported {
            get {
                return ResourceManager.GetString("DialoguePleaseChooseFeatureTypesToBeExported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Confirm The Robot Path is correct.
        /// </summary>
        public static string DialoguePleaseConfirmRobotPath {
            get {
                return ResourceManager.GetString("DialoguePleaseConfirmRobotPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Shut Down The Whole System And Rerun It, And Please Rerun &apos;StartLoop&apos; For Changes To Take Effect.
        /// </summary>
        public static string DialoguePleaseRerunStartLoopForChangesToTakeEffect {
            get {
                return ResourceManager.GetString("DialoguePleaseRerunStartLoopForChangesToTakeEffect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Select Point Details.
        /// </summary>
        public static string DialoguePleaseSelectPointDetails {
            get {
                return ResourceManager.GetString("DialoguePleaseSelectPointDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Select The Iteration.
        /// </summary>
        public static string DialoguePleaseSelectTheIteration {
            get {
                return ResourceManager.GetString("DialoguePleaseSelectTheIteration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Select The Point Spacing.
        /// </summary>
        public static string DialoguePleaseSelectThePointSpacing {
            get {
                return ResourceManager.GetString("DialoguePleaseSelectThePointSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pointcloud Filter.
        /// </summary>
        public static string DialoguePointcloudFilter {
            get {
                return ResourceManager.GetString("DialoguePointcloudFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pointcloud Mode.
        /// </summary>
        public static string DialoguePointcloudMode {
            get {
                return ResourceManager.GetString("DialoguePointcloudMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pointcloud Resolution.
        /// </summary>
        public static string DialoguePointcloudResolution {
            get {
                return ResourceManager.GetString("DialoguePointcloudResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Deviation Threshold.
        /// </summary>
        public static string DialoguePointDeviationThreshold {
            get {
                return ResourceManager.GetString("DialoguePointDeviationThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Spacing.
        /// </summary>
        public static string DialoguePointSpacing {
            get {
                return ResourceManager.GetString("DialoguePointSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Totals.
        /// </summary>
        public static string DialoguePointTotals {
            get {
                return ResourceManager.GetString("DialoguePointTotals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Type.
        /// </summary>
        public static string DialoguePointType {
            get {
                return ResourceManager.GetString("DialoguePointType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port Number.
        /// </summary>
        public static string DialoguePortNumber {
            get {
                return ResourceManager.GetString("DialoguePortNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string DialoguePosition {
            get {
                return ResourceManager.GetString("DialoguePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pre-Alignment.
        /// </summary>
        public static string DialoguePreAlignment {
            get {
                return ResourceManager.GetString("DialoguePreAlignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Press the Middle Mouse Button and Move the Mouse to Rotate the Model.
        /// </summary>
        public static string DialoguePressAndHoldMiddleMouseBUttonAndMoveInDesiredDirection {
            get {
                return ResourceManager.GetString("DialoguePressAndHoldMiddleMouseBUttonAndMoveInDesiredDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary Axis.
        /// </summary>
        public static string DialoguePrimaryAxis {
            get {
                return ResourceManager.GetString("DialoguePrimaryAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary Axis / Plane Normal.
        /// </summary>
        public static string DialoguePrimaryAxisPlaneNormal {
            get {
                return ResourceManager.GetString("DialoguePrimaryAxisPlaneNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probe Lock On.
        /// </summary>
        public static string DialogueProbeLockOn {
            get {
                return ResourceManager.GetString("DialogueProbeLockOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probing Type.
        /// </summary>
        public static string DialogueProbingType {
            get {
                return ResourceManager.GetString("DialogueProbingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection.
        /// </summary>
        public static string DialogueProjection {
            get {
                return ResourceManager.GetString("DialogueProjection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Location.
        /// </summary>
        public static string DialogueProjectLocation {
            get {
                return ResourceManager.GetString("DialogueProjectLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projector 1 On.
        /// </summary>
        public static string DialogueProjector1On {
            get {
                return ResourceManager.GetString("DialogueProjector1On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projector 2 On.
        /// </summary>
        public static string DialogueProjector2On {
            get {
                return ResourceManager.GetString("DialogueProjector2On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projector 3 On.
        /// </summary>
        public static string DialogueProjector3On {
            get {
                return ResourceManager.GetString("DialogueProjector3On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projector 4 On.
        /// </summary>
        public static string DialogueProjector4On {
            get {
                return ResourceManager.GetString("DialogueProjector4On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projector 5 On.
        /// </summary>
        public static string DialogueProjector5On {
            get {
                return ResourceManager.GetString("DialogueProjector5On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projectors.
        /// </summary>
        public static string DialogueProjectors {
            get {
                return ResourceManager.GetString("DialogueProjectors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radial.
        /// </summary>
        public static string DialogueRadial {
            get {
                return ResourceManager.GetString("DialogueRadial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radian IP is Read From Local Computer Settings.
        /// </summary>
        public static string DialogueRadianIPIsRead {
            get {
                return ResourceManager.GetString("DialogueRadianIPIsRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IxteVio IP Should Be In The Same Subnet Of The Local Port.
        /// </summary>
        public static string DialogueRadianIxteVioIPShouldBeInTheSameSubnet {
            get {
                return ResourceManager.GetString("DialogueRadianIxteVioIPShouldBeInTheSameSubnet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radian Points.
        /// </summary>
        public static string DialogueRadianPoints {
            get {
                return ResourceManager.GetString("DialogueRadianPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius Threshold.
        /// </summary>
        public static string DialogueRadiusThreshold {
            get {
                return ResourceManager.GetString("DialogueRadiusThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range Laser.
        /// </summary>
        public static string DialogueRangeLaser {
            get {
                return ResourceManager.GetString("DialogueRangeLaser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Range Laser On.
        /// </summary>
        public static string DialogueRangeLaserOn {
            get {
                return ResourceManager.GetString("DialogueRangeLaserOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ranges.
        /// </summary>
        public static string DialogueRanges {
            get {
                return ResourceManager.GetString("DialogueRanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RapidScan SDK Version.
        /// </summary>
        public static string DialogueRapidScanSDKVersion {
            get {
                return ResourceManager.GetString("DialogueRapidScanSDKVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RapidScan Select A File and Replace Stereo Camera Params.
        /// </summary>
        public static string DialogueRapidScanSelectAFileAndReplaceStereoCameraParams {
            get {
                return ResourceManager.GetString("DialogueRapidScanSelectAFileAndReplaceStereoCameraParams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RapidScan Select A File and Replace top3smr.
        /// </summary>
        public static string DialogueRapidScanSelectAFileAndReplaceTop3smr {
            get {
                return ResourceManager.GetString("DialogueRapidScanSelectAFileAndReplaceTop3smr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RapidScan Serial Communication Test.
        /// </summary>
        public static string DialogueRapidScanSerialCommunicationTest {
            get {
                return ResourceManager.GetString("DialogueRapidScanSerialCommunicationTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RapidScan Setting.
        /// </summary>
        public static string DialogueRapidScanSetting {
            get {
                return ResourceManager.GetString("DialogueRapidScanSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ratio Threshold.
        /// </summary>
        public static string DialogueRatioThreshold {
            get {
                return ResourceManager.GetString("DialogueRatioThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read Exposure.
        /// </summary>
        public static string DialogueReadExposure {
            get {
                return ResourceManager.GetString("DialogueReadExposure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read Serial Number.
        /// </summary>
        public static string DialogueReadSerialNumber {
            get {
                return ResourceManager.GetString("DialogueReadSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Real Time Data Interval.
        /// </summary>
        public static string DialogueRealTimeDataInterval {
            get {
                return ResourceManager.GetString("DialogueRealTimeDataInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconstruct Algorithm Parameters.
        /// </summary>
        public static string DialogueReconstructAlgorithmParameters {
            get {
                return ResourceManager.GetString("DialogueReconstructAlgorithmParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference Point for Color and Distance Gradient.
        /// </summary>
        public static string DialogueReferencePointForColorDistance {
            get {
                return ResourceManager.GetString("DialogueReferencePointForColorDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationship Properties.
        /// </summary>
        public static string DialogueRelationshipProperties {
            get {
                return ResourceManager.GetString("DialogueRelationshipProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Settings.
        /// </summary>
        public static string DialogueReportSettings {
            get {
                return ResourceManager.GetString("DialogueReportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resample.
        /// </summary>
        public static string DialogueResample {
            get {
                return ResourceManager.GetString("DialogueResample", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Auto Measure.
        /// </summary>
        public static string DialogueResetAutoMeasure {
            get {
                return ResourceManager.GetString("DialogueResetAutoMeasure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolution.
        /// </summary>
        public static string DialogueResolution {
            get {
                return ResourceManager.GetString("DialogueResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore Last Location After Home.
        /// </summary>
        public static string DialogueRestoreLastLocationAfterHome {
            get {
                return ResourceManager.GetString("DialogueRestoreLastLocationAfterHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retain.
        /// </summary>
        public static string DialogueRetain {
            get {
                return ResourceManager.GetString("DialogueRetain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retain Previous Project Data in New Project.
        /// </summary>
        public static string DialogueRetainPreviousProjectDataInNewProject {
            get {
                return ResourceManager.GetString("DialogueRetainPreviousProjectDataInNewProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse Selected Pointclouds.
        /// </summary>
        public static string DialogueReverseSelectedPointclouds {
            get {
                return ResourceManager.GetString("DialogueReverseSelectedPointclouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RGB Information.
        /// </summary>
        public static string DialogueRGBInformation {
            get {
                return ResourceManager.GetString("DialogueRGBInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RGB Values.
        /// </summary>
        public static string DialogueRGBValuesFormat {
            get {
                return ResourceManager.GetString("DialogueRGBValuesFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right Camera Temperature.
        /// </summary>
        public static string DialogueRightCameraTemperature {
            get {
                return ResourceManager.GetString("DialogueRightCameraTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right Circles.
        /// </summary>
        public static string DialogueRightCircles {
            get {
                return ResourceManager.GetString("DialogueRightCircles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Robot IP is Read From Robot Settings.
        /// </summary>
        public static string DialogueRobotIPIsReadFromRobotSettings {
            get {
                return ResourceManager.GetString("DialogueRobotIPIsReadFromRobotSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Robot Type.
        /// </summary>
        public static string DialogueRobotType {
            get {
                return ResourceManager.GetString("DialogueRobotType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roll.
        /// </summary>
        public static string DialogueRoll {
            get {
                return ResourceManager.GetString("DialogueRoll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Startup Script on Measure Pro Start.
        /// </summary>
        public static string DialogueRunStartupScriptOnMeasureProStart {
            get {
                return ResourceManager.GetString("DialogueRunStartupScriptOnMeasureProStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SAD Census Percentage.
        /// </summary>
        public static string DialogueSadCensusPercentage {
            get {
                return ResourceManager.GetString("DialogueSadCensusPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Image.
        /// </summary>
        public static string DialogueSaveImage {
            get {
                return ResourceManager.GetString("DialogueSaveImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale Factor.
        /// </summary>
        public static string DialogueScaleFactor {
            get {
                return ResourceManager.GetString("DialogueScaleFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Laser Type.
        /// </summary>
        public static string DialogueScanLaserType {
            get {
                return ResourceManager.GetString("DialogueScanLaserType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning.
        /// </summary>
        public static string DialogueScanning {
            get {
                return ResourceManager.GetString("DialogueScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning Direction.
        /// </summary>
        public static string DialogueScanningDirection {
            get {
                return ResourceManager.GetString("DialogueScanningDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Resolution.
        /// </summary>
        public static string DialogueScanResolution {
            get {
                return ResourceManager.GetString("DialogueScanResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Speed.
        /// </summary>
        public static string DialogueScanSpeed {
            get {
                return ResourceManager.GetString("DialogueScanSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script Argument.
        /// </summary>
        public static string DialogueScriptArgument {
            get {
                return ResourceManager.GetString("DialogueScriptArgument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script Name.
        /// </summary>
        public static string DialogueScriptName {
            get {
                return ResourceManager.GetString("DialogueScriptName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll Inside of the Plot to Zoom.
        /// </summary>
        public static string DialogueScrollInsideOfThePlot {
            get {
                return ResourceManager.GetString("DialogueScrollInsideOfThePlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll the Middle Mouse Button Forward and Backward to Zoom.
        /// </summary>
        public static string DialogueScrollMiddleMouseButtonForwardAndBackward {
            get {
                return ResourceManager.GetString("DialogueScrollMiddleMouseButtonForwardAndBackward", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scroll on the XAxis or YAxis of the Plot to Zoom on the Axis.
        /// </summary>
        public static string DialogueScrollOnTheXOrYAxisLinesOfThePlot {
            get {
                return ResourceManager.GetString("DialogueScrollOnTheXOrYAxisLinesOfThePlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SDK Version.
        /// </summary>
        public static string DialogueSDKVersion {
            get {
                return ResourceManager.GetString("DialogueSDKVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search Smr.
        /// </summary>
        public static string DialogueSearchSMR {
            get {
                return ResourceManager.GetString("DialogueSearchSMR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secondary Axis / Line.
        /// </summary>
        public static string DialogueSecondaryAxisLine {
            get {
                return ResourceManager.GetString("DialogueSecondaryAxisLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Any Node and Use Control + Up Arrow or Down Arrow to Change the Node Order.
        /// </summary>
        public static string DialogueSelectAnyNodeAndControlUpArrow {
            get {
                return ResourceManager.GetString("DialogueSelectAnyNodeAndControlUpArrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Area on CAD For LADAR Path Generation.
        /// </summary>
        public static string DialogueSelectAreaOnCADForLADARPathGeneration {
            get {
                return ResourceManager.GetString("DialogueSelectAreaOnCADForLADARPathGeneration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select CAD Model.
        /// </summary>
        public static string DialogueSelectCADModel {
            get {
                return ResourceManager.GetString("DialogueSelectCADModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Data.
        /// </summary>
        public static string DialogueSelectData {
            get {
                return ResourceManager.GetString("DialogueSelectData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Data Format.
        /// </summary>
        public static string DialogueSelectDataFormat {
            get {
                return ResourceManager.GetString("DialogueSelectDataFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Device Position.
        /// </summary>
        public static string DialogueSelectDevicePosition {
            get {
                return ResourceManager.GetString("DialogueSelectDevicePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Directory Location for Exporting the (.pcd) File in...
        /// </summary>
        public static string DialogueSelectDirectoryLocationForExport {
            get {
                return ResourceManager.GetString("DialogueSelectDirectoryLocationForExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Feature Profile.
        /// </summary>
        public static string DialogueSelectFeatureProfile {
            get {
                return ResourceManager.GetString("DialogueSelectFeatureProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Feature to Compare.
        /// </summary>
        public static string DialogueSelectFeatureToCompare {
            get {
                return ResourceManager.GetString("DialogueSelectFeatureToCompare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select File Name and Location for Exporting the (*.pcd) File in...
        /// </summary>
        public static string DialogueSelectFileNameAndLocationForExport {
            get {
                return ResourceManager.GetString("DialogueSelectFileNameAndLocationForExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select License RGF File For Measure Device.
        /// </summary>
        public static string DialogueSelectLicenseRGFFileForDevice {
            get {
                return ResourceManager.GetString("DialogueSelectLicenseRGFFileForDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select License SET Folder For Hardware Kit.
        /// </summary>
        public static string DialogueSelectLicenseSETFolder {
            get {
                return ResourceManager.GetString("DialogueSelectLicenseSETFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Object Type.
        /// </summary>
        public static string DialogueSelectObjectType {
            get {
                return ResourceManager.GetString("DialogueSelectObjectType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Pointcloud.
        /// </summary>
        public static string DialogueSelectPointcloud {
            get {
                return ResourceManager.GetString("DialogueSelectPointcloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Robot.
        /// </summary>
        public static string DialogueSelectRobot {
            get {
                return ResourceManager.GetString("DialogueSelectRobot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Serial Number of Device.
        /// </summary>
        public static string DialogueSelectSerialNumberOfDevice {
            get {
                return ResourceManager.GetString("DialogueSelectSerialNumberOfDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the Ip of this Device.
        /// </summary>
        public static string DialogueSelectTheIPOfThisDevice {
            get {
                return ResourceManager.GetString("DialogueSelectTheIPOfThisDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the Limits of the Statistics Plot.
        /// </summary>
        public static string DialogueSelectTheLimitsOfTheStatisticsPlot {
            get {
                return ResourceManager.GetString("DialogueSelectTheLimitsOfTheStatisticsPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Semi-Auto Hole Enchance.
        /// </summary>
        public static string DialogueSemiAutoHoleEnchance {
            get {
                return ResourceManager.GetString("DialogueSemiAutoHoleEnchance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial Comm Port.
        /// </summary>
        public static string DialogueSerialCommPort {
            get {
                return ResourceManager.GetString("DialogueSerialCommPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial Number.
        /// </summary>
        public static string DialogueSerialNumber {
            get {
                return ResourceManager.GetString("DialogueSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Exposure Time.
        /// </summary>
        public static string DialogueSetExposureTime {
            get {
                return ResourceManager.GetString("DialogueSetExposureTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Point.
        /// </summary>
        public static string DialogueSetPoint {
            get {
                return ResourceManager.GetString("DialogueSetPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setup ixteVio.
        /// </summary>
        public static string DialogueSetupIxteVio {
            get {
                return ResourceManager.GetString("DialogueSetupIxteVio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Setup ixteVio Connection.
        /// </summary>
        public static string DialogueSetupIxteVioConnection {
            get {
                return ResourceManager.GetString("DialogueSetupIxteVioConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sharp Edge.
        /// </summary>
        public static string DialogueSharpEdge {
            get {
                return ResourceManager.GetString("DialogueSharpEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sharpness.
        /// </summary>
        public static string DialogueSharpness {
            get {
                return ResourceManager.GetString("DialogueSharpness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shift Delete all Relationships on Selected Nodes.
        /// </summary>
        public static string DialogueShiftDeleteOnSelectedNodes {
            get {
                return ResourceManager.GetString("DialogueShiftDeleteOnSelectedNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Short.
        /// </summary>
        public static string DialogueShort {
            get {
                return ResourceManager.GetString("DialogueShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shortcut Combination has been Used, Please Use Another Combination.
        /// </summary>
        public static string DialogueShortcutHasAlreadyBeenUsed {
            get {
                return ResourceManager.GetString("DialogueShortcutHasAlreadyBeenUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Distances.
        /// </summary>
        public static string DialogueShowDistances {
            get {
                return ResourceManager.GetString("DialogueShowDistances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Measured.
        /// </summary>
        public static string DialogueShowMeasured {
            get {
                return ResourceManager.GetString("DialogueShowMeasured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Nominal.
        /// </summary>
        public static string DialogueShowNominal {
            get {
                return ResourceManager.GetString("DialogueShowNominal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Preview.
        /// </summary>
        public static string DialogueShowPreview {
            get {
                return ResourceManager.GetString("DialogueShowPreview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Weights.
        /// </summary>
        public static string DialogueShowWeights {
            get {
                return ResourceManager.GetString("DialogueShowWeights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single-Line Laser.
        /// </summary>
        public static string DialogueSingleLineLaser {
            get {
                return ResourceManager.GetString("DialogueSingleLineLaser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single Point.
        /// </summary>
        public static string DialogueSinglePoint {
            get {
                return ResourceManager.GetString("DialogueSinglePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Single Point Average Time.
        /// </summary>
        public static string DialogueSinglePointAverageTime {
            get {
                return ResourceManager.GetString("DialogueSinglePointAverageTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slide Window Height.
        /// </summary>
        public static string DialogueSlideWindowHeight {
            get {
                return ResourceManager.GetString("DialogueSlideWindowHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slide Window Width.
        /// </summary>
        public static string DialogueSlideWindowWidth {
            get {
                return ResourceManager.GetString("DialogueSlideWindowWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slow.
        /// </summary>
        public static string DialogueSlow {
            get {
                return ResourceManager.GetString("DialogueSlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slow (1).
        /// </summary>
        public static string DialogueSlow1 {
            get {
                return ResourceManager.GetString("DialogueSlow1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Small Circles.
        /// </summary>
        public static string DialogueSmallCircles {
            get {
                return ResourceManager.GetString("DialogueSmallCircles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth.
        /// </summary>
        public static string DialogueSmooth {
            get {
                return ResourceManager.GetString("DialogueSmooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth DC.
        /// </summary>
        public static string DialogueSmoothDC {
            get {
                return ResourceManager.GetString("DialogueSmoothDC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth DS.
        /// </summary>
        public static string DialogueSmoothDS {
            get {
                return ResourceManager.GetString("DialogueSmoothDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth Settings.
        /// </summary>
        public static string DialogueSmoothSettings {
            get {
                return ResourceManager.GetString("DialogueSmoothSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth Size.
        /// </summary>
        public static string DialogueSmoothSize {
            get {
                return ResourceManager.GetString("DialogueSmoothSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth Slide Window Center (Enabling this parameter will not filter the edge)..
        /// </summary>
        public static string DialogueSmoothSlideWindowCenter {
            get {
                return ResourceManager.GetString("DialogueSmoothSlideWindowCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMR Radius.
        /// </summary>
        public static string DialogueSMRRadius {
            get {
                return ResourceManager.GetString("DialogueSMRRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SMR Radius The mode Collect Data Until its Data stable...
        /// </summary>
        public static string DialogueSMRStabilityProgressDialog {
            get {
                return ResourceManager.GetString("DialogueSMRStabilityProgressDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Software Information.
        /// </summary>
        public static string DialogueSoftwareInformation {
            get {
                return ResourceManager.GetString("DialogueSoftwareInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sparse Census Step.
        /// </summary>
        public static string DialogueSparseCensusStep {
            get {
                return ResourceManager.GetString("DialogueSparseCensusStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SPC Type.
        /// </summary>
        public static string DialogueSPCType {
            get {
                return ResourceManager.GetString("DialogueSPCType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speckle Difference.
        /// </summary>
        public static string DialogueSpeckleDifference {
            get {
                return ResourceManager.GetString("DialogueSpeckleDifference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speckle Size.
        /// </summary>
        public static string DialogueSpeckleSize {
            get {
                return ResourceManager.GetString("DialogueSpeckleSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sphere/Circle Scan Definition.
        /// </summary>
        public static string DialogueSphereCircleScanDefinition {
            get {
                return ResourceManager.GetString("DialogueSphereCircleScanDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sphere Compensation.
        /// </summary>
        public static string DialogueSphereCompensation {
            get {
                return ResourceManager.GetString("DialogueSphereCompensation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sphere Scale Factor.
        /// </summary>
        public static string DialogueSphereScaleFactor {
            get {
                return ResourceManager.GetString("DialogueSphereScaleFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spiral Search.
        /// </summary>
        public static string DialogueSpiralSearch {
            get {
                return ResourceManager.GetString("DialogueSpiralSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Probing Details.
        /// </summary>
        public static string DialoguesProbingDetails {
            get {
                return ResourceManager.GetString("DialoguesProbingDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stable Data Collection.
        /// </summary>
        public static string DialogueStableDataCollection {
            get {
                return ResourceManager.GetString("DialogueStableDataCollection", resourceCulture);
            }
        }
    }
}
