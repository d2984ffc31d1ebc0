#pragma warning disable 1591

namespace MeasurePro.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Length Tolerance.
        /// </summary>
        public static string FeaturePropLengthTolerance {
            get {
                return ResourceManager.GetString("FeaturePropLengthTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Plane Extraction.
        /// </summary>
        public static string FeaturePropLocalPlaneExtraction {
            get {
                return ResourceManager.GetString("FeaturePropLocalPlaneExtraction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured Feature Properties.
        /// </summary>
        public static string FeaturePropMeasuredFeatureProperties {
            get {
                return ResourceManager.GetString("FeaturePropMeasuredFeatureProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Feature Properties.
        /// </summary>
        public static string FeaturePropNominalFeatureProperties {
            get {
                return ResourceManager.GetString("FeaturePropNominalFeatureProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane Constraint Maximum Search.
        /// </summary>
        public static string FeaturePropPlaneConstraintMaximumSearch {
            get {
                return ResourceManager.GetString("FeaturePropPlaneConstraintMaximumSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane Constraint Minimum Search.
        /// </summary>
        public static string FeaturePropPlaneConstraintMinimumSearch {
            get {
                return ResourceManager.GetString("FeaturePropPlaneConstraintMinimumSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Cloud Selection Type.
        /// </summary>
        public static string FeaturePropPointCloudSelectionType {
            get {
                return ResourceManager.GetString("FeaturePropPointCloudSelectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radius Constraint.
        /// </summary>
        public static string FeaturePropRadiusConstraint {
            get {
                return ResourceManager.GetString("FeaturePropRadiusConstraint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sampling Spacing.
        /// </summary>
        public static string FeaturePropSamplingSpacing {
            get {
                return ResourceManager.GetString("FeaturePropSamplingSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Plane Selection.
        /// </summary>
        public static string FeaturePropShowPlaneSelection {
            get {
                return ResourceManager.GetString("FeaturePropShowPlaneSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update Offset.
        /// </summary>
        public static string FeaturePropUpdateOffset {
            get {
                return ResourceManager.GetString("FeaturePropUpdateOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Features.
        /// </summary>
        public static string Features {
            get {
                return ResourceManager.GetString("Features", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature Types.
        /// </summary>
        public static string FeatureTypes {
            get {
                return ResourceManager.GetString("FeatureTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter.
        /// </summary>
        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fit.
        /// </summary>
        public static string Fit {
            get {
                return ResourceManager.GetString("Fit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fit to View.
        /// </summary>
        public static string FitView {
            get {
                return ResourceManager.GetString("FitView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flatness.
        /// </summary>
        public static string Flatness {
            get {
                return ResourceManager.GetString("Flatness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flip FS/BS.
        /// </summary>
        public static string FlipFSBS {
            get {
                return ResourceManager.GetString("FlipFSBS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Focus.
        /// </summary>
        public static string Focus {
            get {
                return ResourceManager.GetString("Focus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Form Error.
        /// </summary>
        public static string FormError {
            get {
                return ResourceManager.GetString("FormError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frame.
        /// </summary>
        public static string Frame {
            get {
                return ResourceManager.GetString("Frame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frame Name.
        /// </summary>
        public static string FrameName {
            get {
                return ResourceManager.GetString("FrameName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frame Primary Axis.
        /// </summary>
        public static string FramePrimaryAxis {
            get {
                return ResourceManager.GetString("FramePrimaryAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frame Secondary Axis.
        /// </summary>
        public static string FrameSecondaryAxis {
            get {
                return ResourceManager.GetString("FrameSecondaryAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Frame Tertiary Axis.
        /// </summary>
        public static string FrameTertiaryAxis {
            get {
                return ResourceManager.GetString("FrameTertiaryAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FS/BS Check.
        /// </summary>
        public static string FSBSCheck {
            get {
                return ResourceManager.GetString("FSBSCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full Depth 3D.
        /// </summary>
        public static string FullDepth3D {
            get {
                return ResourceManager.GetString("FullDepth3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to G&amp;Ts.
        /// </summary>
        public static string GDandT {
            get {
                return ResourceManager.GetString("GDandT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axis to Axis.
        /// </summary>
        public static string GDTAxisToAxis {
            get {
                return ResourceManager.GetString("GDTAxisToAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Axis to Plane.
        /// </summary>
        public static string GDTAxisToPlane {
            get {
                return ResourceManager.GetString("GDTAxisToPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GD&amp;T Details.
        /// </summary>
        public static string GDTDetails {
            get {
                return ResourceManager.GetString("GDTDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GD&amp;Ts have multiple datum features, ensure you select the point not the plane for features that contribute to DRF point.
        /// </summary>
        public static string GDTInfo {
            get {
                return ResourceManager.GetString("GDTInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LMC.
        /// </summary>
        public static string GDTLMC {
            get {
                return ResourceManager.GetString("GDTLMC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured.
        /// </summary>
        public static string GDTMeasured {
            get {
                return ResourceManager.GetString("GDTMeasured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MMC.
        /// </summary>
        public static string GDTMMC {
            get {
                return ResourceManager.GetString("GDTMMC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane to Plane.
        /// </summary>
        public static string GDTPlaneToPlane {
            get {
                return ResourceManager.GetString("GDTPlaneToPlane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GD&amp;T Type.
        /// </summary>
        public static string GDTType {
            get {
                return ResourceManager.GetString("GDTType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate Contour Path.
        /// </summary>
        public static string GenerateContourPath {
            get {
                return ResourceManager.GetString("GenerateContourPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate Contou Path And Scan.
        /// </summary>
        public static string GenerateContourPathAndScan {
            get {
                return ResourceManager.GetString("GenerateContourPathAndScan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generate Master Parts Support File.
        /// </summary>
        public static string GenerateMPSupportFile {
            get {
                return ResourceManager.GetString("GenerateMPSupportFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Air Temperature (ºC).
        /// </summary>
        public static string GenericAirTemp {
            get {
                return ResourceManager.GetString("GenericAirTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Body Temperature (ºC).
        /// </summary>
        public static string GenericBodyTemp {
            get {
                return ResourceManager.GetString("GenericBodyTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collecting.
        /// </summary>
        public static string GenericCollecting {
            get {
                return ResourceManager.GetString("GenericCollecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        public static string GenericDefault {
            get {
                return ResourceManager.GetString("GenericDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device.
        /// </summary>
        public static string GenericDevice {
            get {
                return ResourceManager.GetString("GenericDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder Offset Az (°).
        /// </summary>
        public static string GenericEncoderAz {
            get {
                return ResourceManager.GetString("GenericEncoderAz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder Offset Az (°).
        /// </summary>
        public static string GenericEncoderEl {
            get {
                return ResourceManager.GetString("GenericEncoderEl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incidence Angle Limit for CAD (°).
        /// </summary>
        public static string GenericIncidenceAngleLimitForCAD {
            get {
                return ResourceManager.GetString("GenericIncidenceAngleLimitForCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Operation.
        /// </summary>
        public static string GenericInvalidOperation {
            get {
                return ResourceManager.GetString("GenericInvalidOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material Temperature 1 (ºC).
        /// </summary>
        public static string GenericMatTemp1 {
            get {
                return ResourceManager.GetString("GenericMatTemp1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material Temperature 2 (ºC).
        /// </summary>
        public static string GenericMatTemp2 {
            get {
                return ResourceManager.GetString("GenericMatTemp2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material Temperature 3 (ºC).
        /// </summary>
        public static string GenericMatTemp3 {
            get {
                return ResourceManager.GetString("GenericMatTemp3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Focusing Distance.
        /// </summary>
        public static string GenericMaximumFocusingDistance {
            get {
                return ResourceManager.GetString("GenericMaximumFocusingDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you wish to continue?.
        /// </summary>
        public static string GenericMessDoYouWishToContinue {
            get {
                return ResourceManager.GetString("GenericMessDoYouWishToContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Focusing Distance.
        /// </summary>
        public static string GenericMinimumFocusingDistance {
            get {
                return ResourceManager.GetString("GenericMinimumFocusingDistance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command Failed With Error.
        /// </summary>
        public static string GenericOperationFailedWithError {
            get {
                return ResourceManager.GetString("GenericOperationFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Wait.
        /// </summary>
        public static string GenericPleaseWait {
            get {
                return ResourceManager.GetString("GenericPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scalebar Calibration Nominal Length.
        /// </summary>
        public static string GenericScalebarCalibrationNominalLength {
            get {
                return ResourceManager.GetString("GenericScalebarCalibrationNominalLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning.
        /// </summary>
        public static string GenericScanning {
            get {
                return ResourceManager.GetString("GenericScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning.
        /// </summary>
        public static string GenericScanningWOExclamation {
            get {
                return ResourceManager.GetString("GenericScanningWOExclamation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolball Radius.
        /// </summary>
        public static string GenericToolballRadius {
            get {
                return ResourceManager.GetString("GenericToolballRadius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scan Resolution.
        /// </summary>
        public static string GenericToolballScanResolution {
            get {
                return ResourceManager.GetString("GenericToolballScanResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Current Frame.
        /// </summary>
        public static string GetCurrentFrame {
            get {
                return ResourceManager.GetString("GetCurrentFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Current Joints.
        /// </summary>
        public static string GetCurrentJoints {
            get {
                return ResourceManager.GetString("GetCurrentJoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Current Location And Rotation.
        /// </summary>
        public static string GetCurrentLocationAndRotation {
            get {
                return ResourceManager.GetString("GetCurrentLocationAndRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Get Point(s).
        /// </summary>
        public static string GetPoint {
            get {
                return ResourceManager.GetString("GetPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GPU Info.
        /// </summary>
        public static string GPUInfo {
            get {
                return ResourceManager.GetString("GPUInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GrayScale.
        /// </summary>
        public static string GrayScale {
            get {
                return ResourceManager.GetString("GrayScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heat Map.
        /// </summary>
        public static string HeatMap {
            get {
                return ResourceManager.GetString("HeatMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide.
        /// </summary>
        public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Geometry Controls.
        /// </summary>
        public static string HideGeometryControls {
            get {
                return ResourceManager.GetString("HideGeometryControls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Mark Points.
        /// </summary>
        public static string HideMarkPoints {
            get {
                return ResourceManager.GetString("HideMarkPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home.
        /// </summary>
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home Page.
        /// </summary>
        public static string HomePage {
            get {
                return ResourceManager.GetString("HomePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HSF.
        /// </summary>
        public static string HSF {
            get {
                return ResourceManager.GetString("HSF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I.
        /// </summary>
        public static string I {
            get {
                return ResourceManager.GetString("I", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to i360 + Head.
        /// </summary>
        public static string i360Head {
            get {
                return ResourceManager.GetString("i360Head", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to i360 + I.F.C.
        /// </summary>
        public static string i360IFC {
            get {
                return ResourceManager.GetString("i360IFC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to i360 + Stitching.
        /// </summary>
        public static string i360Stitching {
            get {
                return ResourceManager.GetString("i360Stitching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity Matrix.
        /// </summary>
        public static string IdentityMatrix {
            get {
                return ResourceManager.GetString("IdentityMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iLT.
        /// </summary>
        public static string iLT {
            get {
                return ResourceManager.GetString("iLT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import.
        /// </summary>
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inch.
        /// </summary>
        public static string Inch {
            get {
                return ResourceManager.GetString("Inch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inner Edge.
        /// </summary>
        public static string InnerEdge {
            get {
                return ResourceManager.GetString("InnerEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inspect and Build.
        /// </summary>
        public static string InspectAndBuild {
            get {
                return ResourceManager.GetString("InspectAndBuild", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inspection.
        /// </summary>
        public static string Inspection {
            get {
                return ResourceManager.GetString("Inspection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inspection Color Map.
        /// </summary>
        public static string InspectionColorMap {
            get {
                return ResourceManager.GetString("InspectionColorMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inspect Point(s).
        /// </summary>
        public static string InspectPoint {
            get {
                return ResourceManager.GetString("InspectPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instruments.
        /// </summary>
        public static string Instruments {
            get {
                return ResourceManager.GetString("Instruments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to INSTRUMENTS.
        /// </summary>
        public static string InstrumentsCAPS {
            get {
                return ResourceManager.GetString("InstrumentsCAPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inverse Matrix.
        /// </summary>
        public static string InverseMatrix {
            get {
                return ResourceManager.GetString("InverseMatrix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invert.
        /// </summary>
        public static string Invert {
            get {
                return ResourceManager.GetString("Invert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iScan3D.
        /// </summary>
        public static string iScan3D {
            get {
                return ResourceManager.GetString("iScan3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iScan Magi-C 2242E System.
        /// </summary>
        public static string iScanMagiciScanLite2242ESystem {
            get {
                return ResourceManager.GetString("iScanMagiciScanLite2242ESystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to iScan Nimble TS.
        /// </summary>
        public static string iScanNimbleTS {
            get {
                return ResourceManager.GetString("iScanNimbleTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ixteVio.
        /// </summary>
        public static string ixteVio {
            get {
                return ResourceManager.GetString("ixteVio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to J.
        /// </summary>
        public static string J {
            get {
                return ResourceManager.GetString("J", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jog.
        /// </summary>
        public static string Jog {
            get {
                return ResourceManager.GetString("Jog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jog To.
        /// </summary>
        public static string JogTo {
            get {
                return ResourceManager.GetString("JogTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to K.
        /// </summary>
        public static string K {
            get {
                return ResourceManager.GetString("K", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LADAR.
        /// </summary>
        public static string LadarCaps {
            get {
                return ResourceManager.GetString("LadarCaps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Langauage.
        /// </summary>
        public static string Langauage {
            get {
                return ResourceManager.GetString("Langauage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Laser Points.
        /// </summary>
        public static string LaserPoints {
            get {
                return ResourceManager.GetString("LaserPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Laser Tracker.
        /// </summary>
        public static string LaserTracker {
            get {
                return ResourceManager.GetString("LaserTracker", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to L.D.L.T. + I.F.C..
        /// </summary>
        public static string LDLTIFC {
            get {
                return ResourceManager.GetString("LDLTIFC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Length.
        /// </summary>
        public static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Level.
        /// </summary>
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License.
        /// </summary>
        public static string License {
            get {
                return ResourceManager.GetString("License", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Line.
        /// </summary>
        public static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Linear Rail.
        /// </summary>
        public static string LinearRail {
            get {
                return ResourceManager.GetString("LinearRail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lines.
        /// </summary>
        public static string Lines {
            get {
                return ResourceManager.GetString("Lines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load.
        /// </summary>
        public static string Load {
            get {
                return ResourceManager.GetString("Load", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Load Program.
        /// </summary>
        public static string LoadProgram {
            get {
                return ResourceManager.GetString("LoadProgram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log.
        /// </summary>
        public static string Log {
            get {
                return ResourceManager.GetString("Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mark Points.
        /// </summary>
        public static string MarkPoints {
            get {
                return ResourceManager.GetString("MarkPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material Condition Modifier.
        /// </summary>
        public static string MaterialConditionModifier {
            get {
                return ResourceManager.GetString("MaterialConditionModifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        public static string Max {
            get {
                return ResourceManager.GetString("Max", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum Deviation.
        /// </summary>
        public static string MaximumDeviation {
            get {
                return ResourceManager.GetString("MaximumDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mean.
        /// </summary>
        public static string Mean {
            get {
                return ResourceManager.GetString("Mean", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure.
        /// </summary>
        public static string Measure {
            get {
                return ResourceManager.GetString("Measure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured Feature.
        /// </summary>
        public static string MeasuredFeature {
            get {
                return ResourceManager.GetString("MeasuredFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured Features.
        /// </summary>
        public static string MeasuredFeatures {
            get {
                return ResourceManager.GetString("MeasuredFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured Points.
        /// </summary>
        public static string MeasuredPoints {
            get {
                return ResourceManager.GetString("MeasuredPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured Value.
        /// </summary>
        public static string MeasuredValue {
            get {
                return ResourceManager.GetString("MeasuredValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MeasurePro.
        /// </summary>
        public static string MeasurePro {
            get {
                return ResourceManager.GetString("MeasurePro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MeasurePro Script.
        /// </summary>
        public static string MeasureProScript {
            get {
                return ResourceManager.GetString("MeasureProScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measure S.M.R.
        /// </summary>
        public static string MeasureSMR {
            get {
                return ResourceManager.GetString("MeasureSMR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesh Details.
        /// </summary>
        public static string Mesh_Details {
            get {
                return ResourceManager.GetString("Mesh Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Millimeter.
        /// </summary>
        public static string Millimeter {
            get {
                return ResourceManager.GetString("Millimeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min.
        /// </summary>
        public static string Min {
            get {
                return ResourceManager.GetString("Min", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Deviation.
        /// </summary>
        public static string MinimumDeviation {
            get {
                return ResourceManager.GetString("MinimumDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Feature Size (in)*.
        /// </summary>
        public static string MinimumFeatureSize {
            get {
                return ResourceManager.GetString("MinimumFeatureSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Miscellaneous.
        /// </summary>
        public static string Miscellaneous {
            get {
                return ResourceManager.GetString("Miscellaneous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mode.
        /// </summary>
        public static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Idle.
        /// </summary>
        public static string ModeIdle {
            get {
                return ResourceManager.GetString("ModeIdle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Servo.
        /// </summary>
        public static string ModeServo {
            get {
                return ResourceManager.GetString("ModeServo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move Annotation.
        /// </summary>
        public static string MoveAnnotation {
            get {
                return ResourceManager.GetString("MoveAnnotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move CAD.
        /// </summary>
        public static string MoveCAD {
            get {
                return ResourceManager.GetString("MoveCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to new.
        /// </summary>
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Project.
        /// </summary>
        public static string NewProject {
            get {
                return ResourceManager.GetString("NewProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap NewScript {
            get {
                object obj = ResourceManager.GetObject("NewScript", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal.
        /// </summary>
        public static string Nominal {
            get {
                return ResourceManager.GetString("Nominal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Feature.
        /// </summary>
        public static string NominalFeature {
            get {
                return ResourceManager.GetString("NominalFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Features.
        /// </summary>
        public static string NominalFeatures {
            get {
                return ResourceManager.GetString("NominalFeatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Points.
        /// </summary>
        public static string NominalPoints {
            get {
                return ResourceManager.GetString("NominalPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Nominal Value.
        /// </summary>
        public static string NominalValue {
            get {
                return ResourceManager.GetString("NominalValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (None enables zoom).
        /// </summary>
        public static string NoneEnablesZoom {
            get {
                return ResourceManager.GetString("NoneEnablesZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  No Point Clouds Available.
        /// </summary>
        public static string NoPointCloudsAvailable {
            get {
                return ResourceManager.GetString("NoPointCloudsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Point Clouds Selected.
        /// </summary>
        public static string NoPointCloudsSelected {
            get {
                return ResourceManager.GetString("NoPointCloudsSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normals.
        /// </summary>
        public static string Normals {
            get {
                return ResourceManager.GetString("Normals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NOT CONNECTED.
        /// </summary>
        public static string NotConnected {
            get {
                return ResourceManager.GetString("NotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OFFLINE SIMULATION.
        /// </summary>
        public static string OfflineSimulation {
            get {
                return ResourceManager.GetString("OfflineSimulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open from File.
        /// </summary>
        public static string OpenFromFile {
            get {
                return ResourceManager.GetString("OpenFromFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Project.
        /// </summary>
        public static string OpenProject {
            get {
                return ResourceManager.GetString("OpenProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other Instruments.
        /// </summary>
        public static string OtherInstruments {
            get {
                return ResourceManager.GetString("OtherInstruments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Others.
        /// </summary>
        public static string Others {
            get {
                return ResourceManager.GetString("Others", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outer Edge.
        /// </summary>
        public static string OuterEdge {
            get {
                return ResourceManager.GetString("OuterEdge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallelism.
        /// </summary>
        public static string Parallelism {
            get {
                return ResourceManager.GetString("Parallelism", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameters.
        /// </summary>
        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass.
        /// </summary>
        public static string Pass {
            get {
                return ResourceManager.GetString("Pass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path Details.
        /// </summary>
        public static string PathDetails {
            get {
                return ResourceManager.GetString("PathDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perform Leveling.
        /// </summary>
        public static string PerformLevel {
            get {
                return ResourceManager.GetString("PerformLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perpendicularity.
        /// </summary>
        public static string Perpendicularity {
            get {
                return ResourceManager.GetString("Perpendicularity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Phi.
        /// </summary>
        public static string Phi {
            get {
                return ResourceManager.GetString("Phi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pick From CAD.
        /// </summary>
        public static string PickFromCAD {
            get {
                return ResourceManager.GetString("PickFromCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane.
        /// </summary>
        public static string Plane {
            get {
                return ResourceManager.GetString("Plane", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plane-Line-Point-Alignment.
        /// </summary>
        public static string PlaneLinePointAlignment {
            get {
                return ResourceManager.GetString("PlaneLinePointAlignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Planes.
        /// </summary>
        public static string Planes {
            get {
                return ResourceManager.GetString("Planes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PLC.
        /// </summary>
        public static string PLC {
            get {
                return ResourceManager.GetString("PLC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please Contact API Support.
        /// </summary>
        public static string PleaseContactAPISupport {
            get {
                return ResourceManager.GetString("PleaseContactAPISupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point.
        /// </summary>
        public static string Point {
            get {
                return ResourceManager.GetString("Point", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Cloud Boundary.
        /// </summary>
        public static string PointCloudBoundary {
            get {
                return ResourceManager.GetString("PointCloudBoundary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Grid.
        /// </summary>
        public static string PointCloudGrid {
            get {
                return ResourceManager.GetString("PointCloudGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mesh.
        /// </summary>
        public static string PointCloudMesh {
            get {
                return ResourceManager.GetString("PointCloudMesh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Cloud Name.
        /// </summary>
        public static string PointcloudName {
            get {
                return ResourceManager.GetString("PointcloudName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normals.
        /// </summary>
        public static string PointCloudNormals {
            get {
                return ResourceManager.GetString("PointCloudNormals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Clouds.
        /// </summary>
        public static string Pointclouds {
            get {
                return ResourceManager.GetString("Pointclouds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Clouds to CAD.
        /// </summary>
        public static string PointCloudsToCAD {
            get {
                return ResourceManager.GetString("PointCloudsToCAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point.
        /// </summary>
        public static string PointFeature {
            get {
                return ResourceManager.GetString("PointFeature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points.
        /// </summary>
        public static string Points {
            get {
                return ResourceManager.GetString("Points", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Points to Points.
        /// </summary>
        public static string PointsToPoints {
            get {
                return ResourceManager.GetString("PointsToPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygon.
        /// </summary>
        public static string Polygon {
            get {
                return ResourceManager.GetString("Polygon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygon Area.
        /// </summary>
        public static string PolygonArea {
            get {
                return ResourceManager.GetString("PolygonArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygons.
        /// </summary>
        public static string Polygons {
            get {
                return ResourceManager.GetString("Polygons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polyworks.
        /// </summary>
        public static string Polyworks {
            get {
                return ResourceManager.GetString("Polyworks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no point features selected. Would you like to continue with IP calculation.
        /// </summary>
        public static string PopIpNoPointFeaturesSelected {
            get {
                return ResourceManager.GetString("PopIpNoPointFeaturesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of Points are more than 2000. This will take some time to add.
        ///
        ///Would you like to Continue?.
        /// </summary>
        public static string PopNumberofPointsAreMoreThan2000ThisWillTakeSomeTimeToAdd {
            get {
                return ResourceManager.GetString("PopNumberofPointsAreMoreThan2000ThisWillTakeSomeTimeToAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A backup is created in this location:. File Name = .
        /// </summary>
        public static string PopUpABackUpIsCreatedInThisLocation {
            get {
                return ResourceManager.GetString("PopUpABackUpIsCreatedInThisLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accessory PRM file not found. Do you wish to import now? 
        ///
        ///(If yes, please load the fixture PRM file and cancel the popup).
        /// </summary>
        public static string PopUpAccessoryPRMFileNotFoundDoYouWantToImportNow {
            get {
                return ResourceManager.GetString("PopUpAccessoryPRMFileNotFoundDoYouWantToImportNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment failed. Please check whether the Nominal and Measured features are correct..
        /// </summary>
        public static string PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect {
            get {
                return ResourceManager.GetString("PopUpAlignmentFailedPleaseCheckWhetherTheNominalAndMeasuredFeaturesAreCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alignment Procedure Failed.
        /// </summary>
        public static string PopUpAlignmentProcedureFailed {
            get {
                return ResourceManager.GetString("PopUpAlignmentProcedureFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Already Exists. Do you wish to Overwrite this File?.
        /// </summary>
        public static string PopUpAlreadyExistsDoYouWishToOverwriteThisFile {
            get {
                return ResourceManager.GetString("PopUpAlreadyExistsDoYouWishToOverwriteThisFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item already{0} exists, please try again.
        /// </summary>
        public static string PopUpAlreadyExistsPleaseTryAgain {
            get {
                return ResourceManager.GetString("PopUpAlreadyExistsPleaseTryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while calculating the statistics..
        /// </summary>
        public static string PopUpAnErrorOccurredWhileCalculatingTheStatistics {
            get {
                return ResourceManager.GetString("PopUpAnErrorOccurredWhileCalculatingTheStatistics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Another instance of MeasurePro is running. Running multiple instances simultaneously can cause issues. 
        ///
        ///Please close any other instances of MeasurePro and try again..
        /// </summary>
        public static string PopupAnotherInstanceOfMeasureProIsRunning {
            get {
                return ResourceManager.GetString("PopupAnotherInstanceOfMeasureProIsRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A restart of MeasurePro is required for the language chnge to be applied. Selected New Language is: .
        /// </summary>
        public static string PopUpARestartOfMeasureProIsRequiredForTheLanguageChngeToBeAppliedSelectedNewLanguage {
            get {
                return ResourceManager.GetString("PopUpARestartOfMeasureProIsRequiredForTheLanguageChngeToBeAppliedSelectedNewLanguage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to clear all data in this group? This operation cannot be undone..
        /// </summary>
        public static string PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone {
            get {
                return ResourceManager.GetString("PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A robot of different type is already connected. Current connection will be disconnected.
        ///
        ///Do you wish to continue?.
        /// </summary>
        public static string PopUpARobotOfDifferentTypeIsAlreadyConnectedCurrentConnectionWillBeDisconnected {
            get {
                return ResourceManager.GetString("PopUpARobotOfDifferentTypeIsAlreadyConnectedCurrentConnectionWillBeDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least two points have the same value. Cannot derive a rectangle from these inputs..
        /// </summary>
        public static string PopUpAtLeastTwoPointsHaveTheSameValueCannotDeriveARectangleFromTheseInputs {
            get {
                return ResourceManager.GetString("PopUpAtLeastTwoPointsHaveTheSameValueCannotDeriveARectangleFromTheseInputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic Quality Verfication failed with error: .
        /// </summary>
        public static string PopUpAutomaticQVCFailedWithError {
            get {
                return ResourceManager.GetString("PopUpAutomaticQVCFailedWithError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point Feature(s) and Point Cloud(s) cannot be selected together. Please select only either of the menas.
        /// </summary>
        public static string PopUpBothPCPointFeaSelected {
            get {
                return ResourceManager.GetString("PopUpBothPCPointFeaSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Both the Feature of Interest and the Datum Feature must have a Nominal and Measured Feature associated..
        /// </summary>
        public static string PopupBothTheFeatureOfInterestAndTheDatumFeatureMustHaveANominalAndMeasuredFeatureAssociated {
            get {
                return ResourceManager.GetString("PopupBothTheFeatureOfInterestAndTheDatumFeatureMustHaveANominalAndMeasuredFeatureAssociated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculation is not complete. Please Click Ok to stay on I.F.C. Window and complete calculation. Click Cancel to close I.F.C. Window..
        /// </summary>
        public static string PopUpCalculationIsNotCompletePleaseClickOkToStayOnIFCWindowAndCompleteCalculationClickCancelToCloseIFCWindow {
            get {
                return ResourceManager.GetString("PopUpCalculationIsNotCompletePleaseClickOkToStayOnIFCWindowAndCompleteCalculationClickCancelT" +
                        "oCloseIFCWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelling will remove all previously selected points..
        /// </summary>
        public static string PopUpCancellingWouldRemoveAllSelectedPoints {
            get {
                return ResourceManager.GetString("PopUpCancellingWouldRemoveAllSelectedPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel to proceed with MultipleInstances.
        /// </summary>
        public static string PopupCancelToProceedWithMultipleInstances {
            get {
                return ResourceManager.GetString("PopupCancelToProceedWithMultipleInstances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot add more than 4 instruments of the same type.
        ///
        ///Please remove some and try again..
        /// </summary>
        public static string PopUpCannotAddMoreThan4InstrumentsOfSingleType {
            get {
                return ResourceManager.GetString("PopUpCannotAddMoreThan4InstrumentsOfSingleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot be used to create Angle relationship since they don&apos;t have an associated Direction. Direction could be created by Creating a Plane, Line or SolidFeature. Please create and use another feature..
        /// </summary>
        public static string PopUpCannotBeUsedToCreateAngleRelationshipSinceTheyDontHaveAnAssociatedDirection {
            get {
                return ResourceManager.GetString("PopUpCannotBeUsedToCreateAngleRelationshipSinceTheyDontHaveAnAssociatedDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete all device poisitions.
        /// </summary>
        public static string PopUpCannotDeleteAllDevicePositions {
            get {
                return ResourceManager.GetString("PopUpCannotDeleteAllDevicePositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot load the project. The content and format are invalid, the project and all mesh files are removed..
        /// </summary>
        public static string PopUpCannotLoadTheProject {
            get {
                return ResourceManager.GetString("PopUpCannotLoadTheProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot retain device position without retaining instruments..
        /// </summary>
        public static string PopUpCannotRetainDevicePositionWithoutRetainingInstruments {
            get {
                return ResourceManager.GetString("PopUpCannotRetainDevicePositionWithoutRetainingInstruments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking IP.
        /// </summary>
        public static string PopupCheckingIP {
            get {
                return ResourceManager.GetString("PopupCheckingIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot Run IP. Check PC Selection Type in Feature Properties..
        /// </summary>
        public static string PopUpCheckPCSelectionTypeInFeatureProperties {
            get {
                return ResourceManager.GetString("PopUpCheckPCSelectionTypeInFeatureProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chnaging Normal Line Lenght. This is a long operation so it will take some time to update..
        /// </summary>
        public static string PopUpChnagingNormalLineLenghtLongOperation {
            get {
                return ResourceManager.GetString("PopUpChnagingNormalLineLenghtLongOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Chnaging Normal Type.
        /// This is a long operation so it will take some time to update..
        /// </summary>
        public static string PopUpChnagingNormalTypeLongOperation {
            get {
                return ResourceManager.GetString("PopUpChnagingNormalTypeLongOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose directory to save new projects temporarily.
        ///
        ///(This is not a permanent save location. Only used so you won&apos;t leave MeasurePro abrubptly without saving and loose your work. Please save the project once you are finished. .
        /// </summary>
        public static string PopUpChooseDirectoryToSaveNewProjectsTemporarily {
            get {
                return ResourceManager.GetString("PopUpChooseDirectoryToSaveNewProjectsTemporarily", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose directory to save unsaved projects.
        ///
        ///(Projects marked with &apos;*&apos; haven&apos;t been saved yet).
        /// </summary>
        public static string PopUpChooseDirectoryToSaveUnsavedProjects {
            get {
                return ResourceManager.GetString("PopUpChooseDirectoryToSaveUnsavedProjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Directory to use as default Script location for MeasurePro (A new directory will be created).
        /// </summary>
        public static string PopUpChooseDirectoryToUseAsDefaultScriptLocationForMeasureProANewDirectoryWillBeCreated {
            get {
                return ResourceManager.GetString("PopUpChooseDirectoryToUseAsDefaultScriptLocationForMeasureProANewDirectoryWillBeCreated", resourceCulture);
            }
        }
    }
}
