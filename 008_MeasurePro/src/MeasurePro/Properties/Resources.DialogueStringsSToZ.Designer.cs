namespace MeasurePro.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to When the tolerance zone is in motion, get a point every {0} seconds.
        /// </summary>
        public static string DialogueStableDataCollectionMovingCriteria {
            get {
                return ResourceManager.GetString("DialogueStableDataCollectionMovingCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When the tolerance zone is stable, get a point every {0} seconds..
        /// </summary>
        public static string DialogueStableDataCollectionStableCriteria {
            get {
                return ResourceManager.GetString("DialogueStableDataCollectionStableCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose the window size to measure the stability of the instrument..
        /// </summary>
        public static string DialogueStableDataCollectionWindowSize {
            get {
                return ResourceManager.GetString("DialogueStableDataCollectionWindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The maximum length in which the instrument must be stable in each axis (X,Y and Z)..
        /// </summary>
        public static string DialogueStablePoint {
            get {
                return ResourceManager.GetString("DialogueStablePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure what is standard on the visualization window..
        /// </summary>
        public static string DialogueStandard {
            get {
                return ResourceManager.GetString("DialogueStandard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The area which is scanned and measured for the extraction of 2D Edge features. Area of interest must be smaller than projection distance..
        /// </summary>
        public static string DialogueStandardAOI {
            get {
                return ResourceManager.GetString("DialogueStandardAOI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It compares if the standard deviation of the acceptance tolerance is bigger than the threshold: Off means the user does not set threshold values; The other values means when it is bigger than the chosen value, the tolerance zone will be colored in orange..
        /// </summary>
        public static string DialogueStandardDeviationRatioThreshold {
            get {
                return ResourceManager.GetString("DialogueStandardDeviationRatioThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When MP2 and PLC are connected, MP2 application will be started automatically first, PLC will be connected automatically next and then turn on the power of tracker.
        ///
        ///It is a power saving choice when enabling PLC..
        /// </summary>
        public static string DialogueStartApplicationWithPLCConnect {
            get {
                return ResourceManager.GetString("DialogueStartApplicationWithPLCConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In order to synchronize the data, there will be a time lag of {0} seconds before the start of the data collection..
        /// </summary>
        public static string DialogueStartingDataCollectionNow {
            get {
                return ResourceManager.GetString("DialogueStartingDataCollectionNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 3D position of starting point for the icosphere and cylinder.
        ///
        ///The icosphere and cylinder will be created based on the starting point as their initial position..
        /// </summary>
        public static string DialogueStartingPointIsTheCurrentPosition {
            get {
                return ResourceManager.GetString("DialogueStartingPointIsTheCurrentPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file to prepopulate the temporary directory when these nodes automatically connect: accruracy amplifier, path generator nodes (AMP and PATH).
        /// </summary>
        public static string DialogueStartupScriptFile {
            get {
                return ResourceManager.GetString("DialogueStartupScriptFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The way the standard deviation ratio is used: shows Current = 0 means each component of standard devation is not scaled; Maximum = 0 means each component is used in unit of micrometer per millimeter.
        /// </summary>
        public static string DialogueStatistical {
            get {
                return ResourceManager.GetString("DialogueStatistical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status in this dialogue means if MP2 instrument works as Retro, Non-Retro, Home, Sensor out and so on modes. It shows you what modes instrument has been in at that time..
        /// </summary>
        public static string DialogueStatus {
            get {
                return ResourceManager.GetString("DialogueStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Establish connection to instrument..
        /// </summary>
        public static string DialogueStep1Connection {
            get {
                return ResourceManager.GetString("DialogueStep1Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect LTTRC and Port1 Target Information is displayed in this window..
        /// </summary>
        public static string DialogueStep2LaserTrackerData {
            get {
                return ResourceManager.GetString("DialogueStep2LaserTrackerData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Put on the LADAR calibration maps and connect LADAR..
        /// </summary>
        public static string DialogueStep3LADAR {
            get {
                return ResourceManager.GetString("DialogueStep3LADAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Place SMR on the three magnetic nests and click next to point I tracker to the SMR sequentially..
        /// </summary>
        public static string DialogueStep4Collect3SMRPoints {
            get {
                return ResourceManager.GetString("DialogueStep4Collect3SMRPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pointing instrument to the origin of 360 Picking tool..
        /// </summary>
        public static string DialogueStep4Collecti360Point {
            get {
                return ResourceManager.GetString("DialogueStep4Collecti360Point", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pointing instrument to the tooling hole reference array..
        /// </summary>
        public static string DialogueStep4CollectSTSPoint {
            get {
                return ResourceManager.GetString("DialogueStep4CollectSTSPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use LADAR to measure the position of instrument or STS target..
        /// </summary>
        public static string DialogueStep5Calculation {
            get {
                return ResourceManager.GetString("DialogueStep5Calculation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stereo Parameters directory..
        /// </summary>
        public static string DialogueStereoParam {
            get {
                return ResourceManager.GetString("DialogueStereoParam", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If enabled, the application will stitch point clouds when the new data set is in close proximity to the existing data sets (recommended). If disabled, new point clouds are loaded without modification..
        /// </summary>
        public static string DialogueStitching {
            get {
                return ResourceManager.GetString("DialogueStitching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum number of decimals for angles in all forms of displays..
        /// </summary>
        public static string DialogueStitchingAngleDigits {
            get {
                return ResourceManager.GetString("DialogueStitchingAngleDigits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum number of decimals for distances in all forms of displays..
        /// </summary>
        public static string DialogueStitchingDistanceDigit {
            get {
                return ResourceManager.GetString("DialogueStitchingDistanceDigit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Allows for simultaneous movement along three timing axes during trial runs..
        /// </summary>
        public static string DialogueSTSJog {
            get {
                return ResourceManager.GetString("DialogueSTSJog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fits a spline to the subpixel data..
        /// </summary>
        public static string DialogueSubPixel {
            get {
                return ResourceManager.GetString("DialogueSubPixel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If enabled, the application will subtract the native AMP background from new data sets (recommended).  If disabled, the data will be left as is..
        /// </summary>
        public static string DialogueSubtractBackground {
            get {
                return ResourceManager.GetString("DialogueSubtractBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This dialog allows you to adjust initialization parameters of sunstate after selecting tracker. Once the parameters are set, they can only be changed before each connecting and can no longer be changed while connecting if not disconnected first. Adjustable parameters includes sunstate range(microns), number of sunstate consecutive stable reads and max allowable number of consecutive sunstate reads out of range(sunstate read value less than tracker locking threshold)..
        /// </summary>
        public static string DialogueSunstate {
            get {
                return ResourceManager.GetString("DialogueSunstate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When click on the arrow key, if it is true, just click to see the subdialog windows of Sunstate Debugger, otherwise click the 5 sunstate icons on the Measure tab, Report tab and Statistical Analysis tab..
        /// </summary>
        public static string DialogueSunstateDebug {
            get {
                return ResourceManager.GetString("DialogueSunstateDebug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If checked, the application measures the plane of the top surface of a panel, rather than a flat tangent plane interpolated over the local bottom surface..
        /// </summary>
        public static string DialogueSurface {
            get {
                return ResourceManager.GetString("DialogueSurface", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smoothes the surface to remove outliers..
        /// </summary>
        public static string DialogueSurfaceSmooth {
            get {
                return ResourceManager.GetString("DialogueSurfaceSmooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to if &quot;V&quot; is activated, the left and right half of the window will show different colors..
        /// </summary>
        public static string DialogueSwapLeftRight {
            get {
                return ResourceManager.GetString("DialogueSwapLeftRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When working with only one pointcloud, if this option is enabled, all other nodes in the tree will be hidden. If disabled, all nodes in the tree are shown simultaneously..
        /// </summary>
        public static string DialogueSwapVisibilityOfOtherNodes {
            get {
                return ResourceManager.GetString("DialogueSwapVisibilityOfOtherNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to After the gap solution, dynamic threshold (DT) threshold tolerance which is defined by a * delta R + b * delta Z + c * delta phi.[1, 0, 0] = L^2 norm.[0, 1, 0] = L^Infinity norm.[0, 0, 1] = L^Infinity norm and change based on the gradients in r, z, and phi (based on user entry). The threshold tolerance determines when the DT method “cuts” the mesh to make a hole in a specified area. DT = a * delta R + b * delta Z + c * delta phi.[1, 0, 0] = L^2 norm or Euclidean distance.[0, 1, 0] = L^Infinity norm or change in the R (or X) direction.[0, 0, 1] = L^Infinity norm.[1, 1, 1] = L^2 norm.[.3333, .3333, .3333] = Weighted L^1 norm (each component has equal weight)The SWS cut threshold value determines when the SWS DT method “cuts” the mesh to make a hole in a specified area (typically near gaps).  This is the tolerance for the Dynamic Threshold Cut method.  The delta variables change based on the gradients in X, Y, and Z.  The tolerance is a user defined value..
        /// </summary>
        public static string DialogueSWSCutThreshold {
            get {
                return ResourceManager.GetString("DialogueSWSCutThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determines how much the method depends on the change in the R (or X) direction..
        /// </summary>
        public static string DialogueSWSDTDeltaR {
            get {
                return ResourceManager.GetString("DialogueSWSDTDeltaR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Determines how much the method depends on the change in the S (or Y) direction..
        /// </summary>
        public static string DialogueSWSDTDeltaS {
            get {
                return ResourceManager.GetString("DialogueSWSDTDeltaS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method used to fit the panels:   Neighborhood Only:  Fits a local neighborhood around the measured point with a planar surface and uses that plane as mathematically typical.  The planar region can be calculated with or without correcting for surface waveiness (i.e. &quot;lumps&quot; and &quot;dips&quot;).   Rough Tangent:  Constructs a planar surface with a normal vector tangent to the surface.  Input values determine the rough size of the panel which is essentially the granularity of the planar tangent.  Smaller values are finer while larger values are coarser.  Performs neighborhood fitting after the rough tangent is constructed..
        /// </summary>
        public static string DialogueSWSMethod {
            get {
                return ResourceManager.GetString("DialogueSWSMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weights the distance between points and the distance from associated gradients (the gradient is the weight) of space..
        /// </summary>
        public static string DialogueSWSNoSquareSigma {
            get {
                return ResourceManager.GetString("DialogueSWSNoSquareSigma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smooth With Sigma: An iterative smoother method that specifically weights the distance between points and the distance from associated gradients of space..
        /// </summary>
        public static string DialogueSWSSquareSigma {
            get {
                return ResourceManager.GetString("DialogueSWSSquareSigma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point cloud mesh coloring scale..
        /// </summary>
        public static string DialogueSWSTransferScale {
            get {
                return ResourceManager.GetString("DialogueSWSTransferScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The window samller sample of the toolball blending..
        /// </summary>
        public static string DialogueTBWindowSize {
            get {
                return ResourceManager.GetString("DialogueTBWindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The location in which new data sets are temporarily moved for faster loading..
        /// </summary>
        public static string DialogueTempDirectorySaveLocation {
            get {
                return ResourceManager.GetString("DialogueTempDirectorySaveLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direction of the secondary and tertiary axes for &quot;Ordered&quot; creation method..
        /// </summary>
        public static string DialogueTertiaryAxis {
            get {
                return ResourceManager.GetString("DialogueTertiaryAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test loops desired in CCW..
        /// </summary>
        public static string DialogueTestLoops {
            get {
                return ResourceManager.GetString("DialogueTestLoops", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract a new feature based on three existing features or three points..
        /// </summary>
        public static string DialogueThreeFeatures {
            get {
                return ResourceManager.GetString("DialogueThreeFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New feature: three points selected in the view..
        /// </summary>
        public static string DialogueThreePoints {
            get {
                return ResourceManager.GetString("DialogueThreePoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Align cloud or CAD to Point 3: 3; 2: Plane X - Y; 1: Line..
        /// </summary>
        public static string DialogueThreeTwoOne {
            get {
                return ResourceManager.GetString("DialogueThreeTwoOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to How many minutes of inactivity the program should wait before automatically closing the application (on a per session basis)..
        /// </summary>
        public static string DialogueTimeoutMinutes {
            get {
                return ResourceManager.GetString("DialogueTimeoutMinutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If enabled, time stamps will also be included in the file name..
        /// </summary>
        public static string DialogueTimeStamp {
            get {
                return ResourceManager.GetString("DialogueTimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Plane for Mirroring Feature.
        /// </summary>
        public static string DialogueTitleSelectPlaneForMirroringFeature {
            get {
                return ResourceManager.GetString("DialogueTitleSelectPlaneForMirroringFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Plane for Mirroring Point Clouds.
        /// </summary>
        public static string DialogueTitleSelectPlaneForMirroringPointClouds {
            get {
                return ResourceManager.GetString("DialogueTitleSelectPlaneForMirroringPointClouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shift + K (capital k).
        ///
        ///This keyboard shortcut allows the cartesian and gassian axis icon to switch between two modes..
        /// </summary>
        public static string DialogueToggleCartesianAndSphereicalInLiveData {
            get {
                return ResourceManager.GetString("DialogueToggleCartesianAndSphereicalInLiveData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Keyboard shortcut allows the tree nodes to expand or collapse (also useful after using ctrl + right click select function).
        ///
        ///Ctrl+E or shift + E.
        /// </summary>
        public static string DialogueToggleCollapseExpandTreeNodes {
            get {
                return ResourceManager.GetString("DialogueToggleCollapseExpandTreeNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Keyboard shortcut enables or disables node movement between different directories using left drag and drop function.
        ///
        ///Ctrl + N.
        /// </summary>
        public static string DialogueToggleEnableDisableNodeDragging {
            get {
                return ResourceManager.GetString("DialogueToggleEnableDisableNodeDragging", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Keyboard shortcut for Tree Collapse and Expanding.
        ///
        ///E.
        /// </summary>
        public static string DialogueToggleExpandCollapseTree {
            get {
                return ResourceManager.GetString("DialogueToggleExpandCollapseTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to H.
        /// </summary>
        public static string DialogueToggleHideShow {
            get {
                return ResourceManager.GetString("DialogueToggleHideShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Keyboard shortcut hides or shows selected point cloud(s) in tree.
        ///
        ///Ctrl + H.
        /// </summary>
        public static string DialogueToggleHideShowDataInTreeAndVisualizer {
            get {
                return ResourceManager.GetString("DialogueToggleHideShowDataInTreeAndVisualizer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Keyboard shortcut toggles between true color and color map for point cloud.
        ///
        ///Ctrl + Shift + C.
        /// </summary>
        public static string DialogueTogglePointcloudsTrueColor {
            get {
                return ResourceManager.GetString("DialogueTogglePointcloudsTrueColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Sites to Include toolball origin estimation..
        /// </summary>
        public static string DialogueToolballScan {
            get {
                return ResourceManager.GetString("DialogueToolballScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed at which the y-axis measures toolball..
        /// </summary>
        public static string DialogueToolSpeed {
            get {
                return ResourceManager.GetString("DialogueToolSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of points rejected due to a combination of distance to nearest neighbor, required number of neighbors within a 5.0 mm sphere, and required number of points within .02 mm of the starting and ending planes..
        /// </summary>
        public static string DialogueTotalPoints {
            get {
                return ResourceManager.GetString("DialogueTotalPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track the SMR with the tracker..
        /// </summary>
        public static string DialogueTrack {
            get {
                return ResourceManager.GetString("DialogueTrack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware version loaded on the tracker..
        /// </summary>
        public static string DialogueTrackerFirmwareVersion {
            get {
                return ResourceManager.GetString("DialogueTrackerFirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Shows tracker information, including serial numbers and firmware versions. Information included in this dialog corresponds to the Scan Report.
        ///
        ///To preserve scan information, the information in this dialog is locked after initialization and cannot be changed without restarting the application.
        /// </summary>
        public static string DialogueTrackerInformation {
            get {
                return ResourceManager.GetString("DialogueTrackerInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jog the tracker..
        /// </summary>
        public static string DialogueTrackerJog {
            get {
                return ResourceManager.GetString("DialogueTrackerJog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jog the tracker in increments of degrees..
        /// </summary>
        public static string DialogueTrackerJogOperation {
            get {
                return ResourceManager.GetString("DialogueTrackerJogOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial number of the laser tracker..
        /// </summary>
        public static string DialogueTrackerSerialNumber {
            get {
                return ResourceManager.GetString("DialogueTrackerSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tracker idle world unit in mm..
        /// </summary>
        public static string DialogueTrackIdle {
            get {
                return ResourceManager.GetString("DialogueTrackIdle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Transforms a CAD model from its default alignment to either an orthonormal translation or an inverted (i.e. mirrored) orthonormal transformation.  This is useful for comparing live data to designed tolerances..
        /// </summary>
        public static string DialogueTransformCADToDifferentPositionAndOrientation {
            get {
                return ResourceManager.GetString("DialogueTransformCADToDifferentPositionAndOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of cycles to move the toolball disk when requesting the true IFM..
        /// </summary>
        public static string DialogueTrueIFM {
            get {
                return ResourceManager.GetString("DialogueTrueIFM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Turns off all cameras..
        /// </summary>
        public static string DialogueTurnOffAll {
            get {
                return ResourceManager.GetString("DialogueTurnOffAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to if checked, when the command pointing function is completed, it automatically starts camera2 Hi-Res (x4) Capture function..
        /// </summary>
        public static string DialogueTurnOnCameraSearchAfterPointTo {
            get {
                return ResourceManager.GetString("DialogueTurnOnCameraSearchAfterPointTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unassigned..
        /// </summary>
        public static string DialogueUnassigned {
            get {
                return ResourceManager.GetString("DialogueUnassigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deletes the previously picked point when creating a 321 alignment so that it can be reselected..
        /// </summary>
        public static string DialogueUndoPreviousPickedPoint321Alignment {
            get {
                return ResourceManager.GetString("DialogueUndoPreviousPickedPoint321Alignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The class of stereo parameter that camera uses during processing..
        /// </summary>
        public static string DialogueUse {
            get {
                return ResourceManager.GetString("DialogueUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uses the accuracy amplifier (AMP).  Leave this checked unless you are performing low-level analysis..
        /// </summary>
        public static string DialogueUseAMP {
            get {
                return ResourceManager.GetString("DialogueUseAMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applies different tolerances for x, y, z, and theta z..
        /// </summary>
        public static string DialogueUseDeviceTolerances {
            get {
                return ResourceManager.GetString("DialogueUseDeviceTolerances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The mathematical value to which all point coordinates are rounded (e.g., exporting text files or tolerance analysis)..
        /// </summary>
        public static string DialogueUserName {
            get {
                return ResourceManager.GetString("DialogueUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set sunstate stratagy to single SMR..
        /// </summary>
        public static string DialogueUseSingleSMRStrategyForRapidscan {
            get {
                return ResourceManager.GetString("DialogueUseSingleSMRStrategyForRapidscan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uses the point picker by finding the single strongest edge line in view and interpolating a point over the edge.  It serves as the initial point guess in various different tracking and searching tasks..
        /// </summary>
        public static string DialogueUseSSE {
            get {
                return ResourceManager.GetString("DialogueUseSSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This can result from too much scanning already being performed at the moment..
        /// </summary>
        public static string DialogueValuesCannotBeChangedRightNow {
            get {
                return ResourceManager.GetString("DialogueValuesCannotBeChangedRightNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical direction of the repeated hole slip gauges..
        /// </summary>
        public static string DialogueVertical {
            get {
                return ResourceManager.GetString("DialogueVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertically measured distance between the laser tracker and the plane of the device being measured..
        /// </summary>
        public static string DialogueVerticalLength {
            get {
                return ResourceManager.GetString("DialogueVerticalLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable or disable receiving video stream of each camera on the instrument..
        /// </summary>
        public static string DialogueVideoStream {
            get {
                return ResourceManager.GetString("DialogueVideoStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual level matrix is a different datum other than actual level frame sometimes used after levelling the points..
        /// </summary>
        public static string DialogueVirtualLevelMatrix {
            get {
                return ResourceManager.GetString("DialogueVirtualLevelMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Searing for target..
        /// </summary>
        public static string DialogueWaitingForMove {
            get {
                return ResourceManager.GetString("DialogueWaitingForMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for SMR to lock on..
        /// </summary>
        public static string DialogueWaitingForSMRToLockON {
            get {
                return ResourceManager.GetString("DialogueWaitingForSMRToLockON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of minutes in which the equipment must be warmed up before an event occurs..
        /// </summary>
        public static string DialogueWarmUp {
            get {
                return ResourceManager.GetString("DialogueWarmUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lists the temperature, pressure and humidity of the laser tracker, air and .1 millimeter at the beam-path..
        /// </summary>
        public static string DialogueWeatherInformation {
            get {
                return ResourceManager.GetString("DialogueWeatherInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attributes in this dialogue show the weather information of the specific measurement..
        /// </summary>
        public static string DialogueWeatherStation {
            get {
                return ResourceManager.GetString("DialogueWeatherStation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When peak scanning, find the peak within the scan window. Each step size is the number of step within the x and y steps. Total steps = wedge steps X wedge steps. The increased number of steps will take the instrument longer..
        /// </summary>
        public static string DialogueWedgeSteps {
            get {
                return ResourceManager.GetString("DialogueWedgeSteps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight in X direction is to denote the weight used in X direction during the construction of the custom origin system..
        /// </summary>
        public static string DialogueWeightX {
            get {
                return ResourceManager.GetString("DialogueWeightX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight in Y direction is to denote the weight used in Y direction during the construction of the custom origin system..
        /// </summary>
        public static string DialogueWeightY {
            get {
                return ResourceManager.GetString("DialogueWeightY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weight in Z direction is to denote the weight used in Z direction during the construction of the custom origin system..
        /// </summary>
        public static string DialogueWeightZ {
            get {
                return ResourceManager.GetString("DialogueWeightZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation of rigid body measured about the y-axis..
        /// </summary>
        public static string DialogueYaw {
            get {
                return ResourceManager.GetString("DialogueYaw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom in and zoom out function in the viewer windows is also available.
        ///
        ///Zoom in and zoom out by Ctrl + F1 or Ctrl + F2.
        /// </summary>
        public static string DialogueZoomInAndZoomOutInVisualizationWindow {
            get {
                return ResourceManager.GetString("DialogueZoomInAndZoomOutInVisualizationWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ctrl + Shift + H: controls which axis to flip statistics.
        /// </summary>
        public static string DialogueZoomInOnlyHorizontallyOrVerticallyOnStatPlot {
            get {
                return ResourceManager.GetString("DialogueZoomInOnlyHorizontallyOrVerticallyOnStatPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can also do quick zoom in and zoom out on the &apos;Stat plot&apos; tab.
        ///
        ///Ctrl + Shift + Z: Zoom in ctrl + Shift + O: Zoom Out.
        /// </summary>
        public static string DialogueZoomInOnStatisticsPlot {
            get {
                return ResourceManager.GetString("DialogueZoomInOnStatisticsPlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Keyboard shortcut prompts the user to visualize and zoom into an area of interest.
        ///
        ///Ctrl + I: OR Ctrl + Shift + I.
        /// </summary>
        public static string DialogueZoomIntoAreaOfInterest {
            get {
                return ResourceManager.GetString("DialogueZoomIntoAreaOfInterest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups selected points in PointCloud tree into a PointList, PointListGroup, Or MergedPointListCollection..
        /// </summary>
        public static string Dialouge321GroupedPoints {
            get {
                return ResourceManager.GetString("Dialouge321GroupedPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cone angle of tool ball independent of reception angle..
        /// </summary>
        public static string DialougeAcceptanceConeAngle {
            get {
                return ResourceManager.GetString("DialougeAcceptanceConeAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LTR Coordinate Converter, Iges Analyzer, and Revit settings..
        /// </summary>
        public static string DialougeAxes {
            get {
                return ResourceManager.GetString("DialougeAxes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose 3 Points.
        /// </summary>
        public static string DialougeChoosePoints {
            get {
                return ResourceManager.GetString("DialougeChoosePoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circle 1.
        /// </summary>
        public static string DialougeCircle1 {
            get {
                return ResourceManager.GetString("DialougeCircle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circle 2.
        /// </summary>
        public static string DialougeCircle2 {
            get {
                return ResourceManager.GetString("DialougeCircle2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Selected Point Clouds.
        /// </summary>
        public static string DialougeClearSelectedPointclouds {
            get {
                return ResourceManager.GetString("DialougeClearSelectedPointclouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collection Info.
        /// </summary>
        public static string DialougeCollectionInfo {
            get {
                return ResourceManager.GetString("DialougeCollectionInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cone 1.
        /// </summary>
        public static string DialougeCone1 {
            get {
                return ResourceManager.GetString("DialougeCone1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cone 2.
        /// </summary>
        public static string DialougeCone2 {
            get {
                return ResourceManager.GetString("DialougeCone2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Constraint Details.
        /// </summary>
        public static string DialougeConstraintDetails {
            get {
                return ResourceManager.GetString("DialougeConstraintDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Method.
        /// </summary>
        public static string DialougeConstructionMethod {
            get {
                return ResourceManager.GetString("DialougeConstructionMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Q is about quality of live data..
        /// </summary>
        public static string DialougeControlQ {
            get {
                return ResourceManager.GetString("DialougeControlQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cylinder 1.
        /// </summary>
        public static string DialougeCylinder1 {
            get {
                return ResourceManager.GetString("DialougeCylinder1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cylinder 2.
        /// </summary>
        public static string DialougeCylinder2 {
            get {
                return ResourceManager.GetString("DialougeCylinder2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        public static string DialougeData {
            get {
                return ResourceManager.GetString("DialougeData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Direction.
        /// </summary>
        public static string DialougeDirection {
            get {
                return ResourceManager.GetString("DialougeDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edge details.
        /// </summary>
        public static string DialougeEdgeDetails {
            get {
                return ResourceManager.GetString("DialougeEdgeDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edge Type.
        /// </summary>
        public static string DialougeEdgeType {
            get {
                return ResourceManager.GetString("DialougeEdgeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract all.
        /// </summary>
        public static string DialougeExtractAll {
            get {
                return ResourceManager.GetString("DialougeExtractAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract all available features.
        /// </summary>
        public static string DialougeExtractAllAvailableFeatures {
            get {
                return ResourceManager.GetString("DialougeExtractAllAvailableFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract all features.
        /// </summary>
        public static string DialougeExtractAllFeatures {
            get {
                return ResourceManager.GetString("DialougeExtractAllFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Reference Feature.
        /// </summary>
        public static string DialougeFeature1 {
            get {
                return ResourceManager.GetString("DialougeFeature1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Second Reference Feature.
        /// </summary>
        public static string DialougeFeature2 {
            get {
                return ResourceManager.GetString("DialougeFeature2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature Details.
        /// </summary>
        public static string DialougeFeatureDetails {
            get {
                return ResourceManager.GetString("DialougeFeatureDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature Info.
        /// </summary>
        public static string DialougeFeatureInfo {
            get {
                return ResourceManager.GetString("DialougeFeatureInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature Name.
        /// </summary>
        public static string DialougeFeatureName {
            get {
                return ResourceManager.GetString("DialougeFeatureName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature Type.
        /// </summary>
        public static string DialougeFeatureType {
            get {
                return ResourceManager.GetString("DialougeFeatureType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First Reference Feature.
        /// </summary>
        public static string DialougeFirstReferenceFeature {
            get {
                return ResourceManager.GetString("DialougeFirstReferenceFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height.
        /// </summary>
        public static string DialougeHeight {
            get {
                return ResourceManager.GetString("DialougeHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight All Fitting Points.
        /// </summary>
        public static string DialougeHighlightAllFittingPoints {
            get {
                return ResourceManager.GetString("DialougeHighlightAllFittingPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight Width.
        /// </summary>
        public static string DialougeHighlightWidth {
            get {
                return ResourceManager.GetString("DialougeHighlightWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In-Space Orientation.
        /// </summary>
        public static string DialougeInSpaceOrientation {
            get {
                return ResourceManager.GetString("DialougeInSpaceOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        public static string DialougeLine {
            get {
                return ResourceManager.GetString("DialougeLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line 1.
        /// </summary>
        public static string DialougeLine1 {
            get {
                return ResourceManager.GetString("DialougeLine1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line 2.
        /// </summary>
        public static string DialougeLine2 {
            get {
                return ResourceManager.GetString("DialougeLine2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make this the active frame.
        /// </summary>
        public static string DialougeMakeThisTheActiveFrame {
            get {
                return ResourceManager.GetString("DialougeMakeThisTheActiveFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max Allowable Angle.
        /// </summary>
        public static string DialougeMaxAllowableAngle {
            get {
                return ResourceManager.GetString("DialougeMaxAllowableAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Method.
        /// </summary>
        public static string DialougeMethod {
            get {
                return ResourceManager.GetString("DialougeMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal vs Measured.
        /// </summary>
        public static string DialougeNominalMeasured {
            get {
                return ResourceManager.GetString("DialougeNominalMeasured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset.
        /// </summary>
        public static string DialougeOffset {
            get {
                return ResourceManager.GetString("DialougeOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pick from Points List.
        /// </summary>
        public static string DialougePickFromPointsList {
            get {
                return ResourceManager.GetString("DialougePickFromPointsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane.
        /// </summary>
        public static string DialougePlane {
            get {
                return ResourceManager.GetString("DialougePlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane 1.
        /// </summary>
        public static string DialougePlane1 {
            get {
                return ResourceManager.GetString("DialougePlane1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane 2.
        /// </summary>
        public static string DialougePlane2 {
            get {
                return ResourceManager.GetString("DialougePlane2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane 3.
        /// </summary>
        public static string DialougePlane3 {
            get {
                return ResourceManager.GetString("DialougePlane3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane constraint.
        /// </summary>
        public static string DialougePlaneConstraint {
            get {
                return ResourceManager.GetString("DialougePlaneConstraint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary level plane (PLP).
        /// </summary>
        public static string DialougePLP {
            get {
                return ResourceManager.GetString("DialougePLP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point.
        /// </summary>
        public static string DialougePoint {
            get {
                return ResourceManager.GetString("DialougePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point 1.
        /// </summary>
        public static string DialougePoint1 {
            get {
                return ResourceManager.GetString("DialougePoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point 2.
        /// </summary>
        public static string DialougePoint2 {
            get {
                return ResourceManager.GetString("DialougePoint2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point 3.
        /// </summary>
        public static string DialougePoint3 {
            get {
                return ResourceManager.GetString("DialougePoint3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Fit.
        /// </summary>
        public static string DialougePointFit {
            get {
                return ResourceManager.GetString("DialougePointFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Primary Plane.
        /// </summary>
        public static string DialougePrimaryPlane {
            get {
                return ResourceManager.GetString("DialougePrimaryPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Projection.
        /// </summary>
        public static string DialougeProjection {
            get {
                return ResourceManager.GetString("DialougeProjection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius.
        /// </summary>
        public static string DialougeRadius {
            get {
                return ResourceManager.GetString("DialougeRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius 1.
        /// </summary>
        public static string DialougeRadius1 {
            get {
                return ResourceManager.GetString("DialougeRadius1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius 2.
        /// </summary>
        public static string DialougeRadius2 {
            get {
                return ResourceManager.GetString("DialougeRadius2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reject Outlier (%).
        /// </summary>
        public static string DialougeRejectOutlierPercent {
            get {
                return ResourceManager.GetString("DialougeRejectOutlierPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationship Details.
        /// </summary>
        public static string DialougeRelationshipDetails {
            get {
                return ResourceManager.GetString("DialougeRelationshipDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationship Info.
        /// </summary>
        public static string DialougeRelationshipInfo {
            get {
                return ResourceManager.GetString("DialougeRelationshipInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relationship Type.
        /// </summary>
        public static string DialougeRelationshipType {
            get {
                return ResourceManager.GetString("DialougeRelationshipType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results.
        /// </summary>
        public static string DialougeResults {
            get {
                return ResourceManager.GetString("DialougeResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse Offset.
        /// </summary>
        public static string DialougeReverseOffset {
            get {
                return ResourceManager.GetString("DialougeReverseOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Space.
        /// </summary>
        public static string DialougeSampleSpace {
            get {
                return ResourceManager.GetString("DialougeSampleSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secondary Axis.
        /// </summary>
        public static string DialougeSecondaryAxis {
            get {
                return ResourceManager.GetString("DialougeSecondaryAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Secondary/range plane (SRP).
        /// </summary>
        public static string DialougeSecondaryPlane {
            get {
                return ResourceManager.GetString("DialougeSecondaryPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Second Reference Feature.
        /// </summary>
        public static string DialougeSecondReferenceFeature {
            get {
                return ResourceManager.GetString("DialougeSecondReferenceFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Line.
        /// </summary>
        public static string DialougeSelectLine {
            get {
                return ResourceManager.GetString("DialougeSelectLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Plane.
        /// </summary>
        public static string DialougeSelectPlane {
            get {
                return ResourceManager.GetString("DialougeSelectPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Point.
        /// </summary>
        public static string DialougeSelectPoint {
            get {
                return ResourceManager.GetString("DialougeSelectPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Point Clouds.
        /// </summary>
        public static string DialougeSelectPointclouds {
            get {
                return ResourceManager.GetString("DialougeSelectPointclouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Extractable Features.
        /// </summary>
        public static string DialougeShowExtractableFeatures {
            get {
                return ResourceManager.GetString("DialougeShowExtractableFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slope.
        /// </summary>
        public static string DialougeSlope {
            get {
                return ResourceManager.GetString("DialougeSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slot 1.
        /// </summary>
        public static string DialougeSlot1 {
            get {
                return ResourceManager.GetString("DialougeSlot1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slot 2.
        /// </summary>
        public static string DialougeSlot2 {
            get {
                return ResourceManager.GetString("DialougeSlot2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sphere 1.
        /// </summary>
        public static string DialougeSphere1 {
            get {
                return ResourceManager.GetString("DialougeSphere1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sphere 2.
        /// </summary>
        public static string DialougeSphere2 {
            get {
                return ResourceManager.GetString("DialougeSphere2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Submethod.
        /// </summary>
        public static string DialougeSubmethod {
            get {
                return ResourceManager.GetString("DialougeSubmethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tertiary Feature.
        /// </summary>
        public static string DialougeTertiaryFeature {
            get {
                return ResourceManager.GetString("DialougeTertiaryFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tertiary/local plane (TLP).
        /// </summary>
        public static string DialougeTertiaryPlane {
            get {
                return ResourceManager.GetString("DialougeTertiaryPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update planar.
        /// </summary>
        public static string DialougeUpdatePlanar {
            get {
                return ResourceManager.GetString("DialougeUpdatePlanar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update radial.
        /// </summary>
        public static string DialougeUpdateRadial {
            get {
                return ResourceManager.GetString("DialougeUpdateRadial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use only nominal points.
        /// </summary>
        public static string DialougeUseOnlyNominalPoints {
            get {
                return ResourceManager.GetString("DialougeUseOnlyNominalPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment Name.
        /// </summary>
        public static string DialougueAlignmentName {
            get {
                return ResourceManager.GetString("DialougueAlignmentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument Name.
        /// </summary>
        public static string DialougueInstrumentName {
            get {
                return ResourceManager.GetString("DialougueInstrumentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable User.
        /// </summary>
        public static string DisableUser {
            get {
                return ResourceManager.GetString("DisableUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnect.
        /// </summary>
        public static string Disconnect {
            get {
                return ResourceManager.GetString("Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display level frame.
        /// </summary>
        public static string DisplayLevelFrame {
            get {
                return ResourceManager.GetString("DisplayLevelFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distance.
        /// </summary>
        public static string Distance {
            get {
                return ResourceManager.GetString("Distance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Documents.
        /// </summary>
        public static string Documents {
            get {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Done V.
        /// </summary>
        public static string Done {
            get {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edge.
        /// </summary>
        public static string Edge {
            get {
                return ResourceManager.GetString("Edge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Annotation Templates.
        /// </summary>
        public static string EditAnnotationTemplates {
            get {
                return ResourceManager.GetString("EditAnnotationTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Default Report Details.
        /// </summary>
        public static string EditDefaultReportDetails {
            get {
                return ResourceManager.GetString("EditDefaultReportDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Report Control Templates.
        /// </summary>
        public static string EditReportControlTemplates {
            get {
                return ResourceManager.GetString("EditReportControlTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to El.
        /// </summary>
        public static string El {
            get {
                return ResourceManager.GetString("El", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable User.
        /// </summary>
        public static string EnableUser {
            get {
                return ResourceManager.GetString("EnableUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter New Name.
        /// </summary>
        public static string EnterNewName {
            get {
                return ResourceManager.GetString("EnterNewName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit.
        /// </summary>
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract.
        /// </summary>
        public static string Extract {
            get {
                return ResourceManager.GetString("Extract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fahrenheit.
        /// </summary>
        public static string Fahrenheit {
            get {
                return ResourceManager.GetString("Fahrenheit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail.
        /// </summary>
        public static string Fail {
            get {
                return ResourceManager.GetString("Fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False.
        /// </summary>
        public static string False {
            get {
                return ResourceManager.GetString("False", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature.
        /// </summary>
        public static string Feature {
            get {
                return ResourceManager.GetString("Feature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Angle Tolerance.
        /// </summary>
        public static string FeaturePropAngleTolerance {
            get {
                return ResourceManager.GetString("FeaturePropAngleTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Apply Target Offset.
        /// </summary>
        public static string FeaturePropApplyTargetOffset {
            get {
                return ResourceManager.GetString("FeaturePropApplyTargetOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Extract Selection Constraint.
        /// </summary>
        public static string FeaturePropAutoExtractSelectionConstraint {
            get {
                return ResourceManager.GetString("FeaturePropAutoExtractSelectionConstraint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Feature Extract Fitting Type.
        /// </summary>
        public static string FeaturePropAutoFeatureExtractFittingType {
            get {
                return ResourceManager.GetString("FeaturePropAutoFeatureExtractFittingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Depth Offset.
        /// </summary>
        public static string FeaturePropDepthOffset {
            get {
                return ResourceManager.GetString("FeaturePropDepthOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Depth Search Distance.
        /// </summary>
        public static string FeaturePropDepthSearchDistance {
            get {
                return ResourceManager.GetString("FeaturePropDepthSearchDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edge Search Distance.
        /// </summary>
        public static string FeaturePropEdgeSearchDistance {
            get {
                return ResourceManager.GetString("FeaturePropEdgeSearchDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature Properties.
        /// </summary>
        public static string FeatureProperties {
            get {
                return ResourceManager.GetString("FeatureProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extract Local Plane.
        /// </summary>
        public static string FeaturePropExtractLocalPlane {
            get {
                return ResourceManager.GetString("FeaturePropExtractLocalPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height Offset.
        /// </summary>
        public static string FeaturePropHeightOffset {
            get {
                return ResourceManager.GetString("FeaturePropHeightOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Height Search Distance.
        /// </summary>
        public static string FeaturePropHeightSearchDistance {
            get {
                return ResourceManager.GetString("FeaturePropHeightSearchDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invert Normal.
        /// </summary>
        public static string FeaturePropInvertNormal {
            get {
                return ResourceManager.GetString("FeaturePropInvertNormal", resourceCulture);
            }
        }
    }
}
