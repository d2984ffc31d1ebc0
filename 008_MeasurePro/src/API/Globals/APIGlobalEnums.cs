/*
 * Enumerations shared across the API and the application for feature kinds, fitting, comparisons,
 * devices, display segments, export formats, units and menu commands. Most members carry an
 * EnumMember Value, which serializers that read this attribute write and parse instead of the
 * member name, so the text form and the name can differ, as with Rectangle written as "Polygon".
 * Members without an explicit number count up from zero in declaration order, so inserting or
 * reordering members changes the stored integer of every later member. A few enums set explicit
 * numbers instead, such as millisecond intervals and device values, and these are not contiguous.
 */
using System;
using System.Runtime.Serialization;

namespace API.Globals
{
    /// <summary>
    /// Sphere is 0 here, while FeatureType starts with Circle at 0, so casting an integer from one
    /// of these enums to the other gives a different shape.
    /// </summary>
    [Serializable]
    public enum ExtractFeaturesEnum
    {
        [EnumMember(Value = "Sphere")]
        Sphere,
        [EnumMember(Value = "Circle")]
        Circle,
        [EnumMember(Value = "Cylinder")]
        Cylinder,
        [EnumMember(Value = "Point")]
        Point,
        [EnumMember(Value = "Slot")]
        Slot,
        /// <summary>
        /// Written and parsed as "Polygon", while FeatureType.Rectangle uses "Rectangle", so
        /// converting between the two enums by text does not match for this member.
        /// </summary>
        [EnumMember(Value = "Polygon")]
        Rectangle,
        [EnumMember(Value = "Plane")]
        Plane,
        [EnumMember(Value = "Cone")]
        Cone,
        [EnumMember(Value = "All")]
        All,
        [EnumMember(Value = "None")]
        None
    }

    [Serializable]
    public enum FittingType
    {
        [EnumMember(Value = "Min")]
        Min,
        /// <summary>
        /// Text input must use the Value "Best Fit", with its space, to parse to BestFit; the
        /// member name alone does not match the Value.
        /// </summary>
        [EnumMember(Value = "Best Fit")]
        BestFit,
        [EnumMember(Value = "Max")]
        Max
    }

    [Serializable]
    public enum EdgeFeatureType
    {
        /// <summary>
        /// There are no Value strings here, so the member names are the text form; CurvedInnerEdge
        /// is 0 and is what a default-initialized field holds.
        /// </summary>
        CurvedInnerEdge,
        CurvedOuterEdge,
        InnerEdge,
        OuterEdge,
        /// <summary>
        /// None is 4, not 0, so a field that was never set reads as CurvedInnerEdge rather than
        /// None.
        /// </summary>
        None,
        AutoScanEdge,
        ManualEdge,
        ComponentProfileAutoScanEdge,
        SingleEdge,
        Internal
    }

    [Serializable]
    public enum ComparisonType
    {
        /// <summary>
        /// Value strings are operator symbols; for example, "&gt;=" parses to GreaterThanOrEqual.
        /// </summary>
        [EnumMember(Value = "=")]
        Equals,
        [EnumMember(Value = ">")]
        GreaterThan,
        [EnumMember(Value = "<")]
        LessThan,
        [EnumMember(Value = ">=")]
        GreaterThanOrEqual,
        [EnumMember(Value = "<=")]
        LessThanOrEqual,
        [EnumMember(Value = "!=")]
        DoesNotEqual
    }

    [Serializable]
    public enum ErrorComparison
    {
        /// <summary>
        /// Shares the "=" and "!=" symbols with ComparisonType but numbers them on its own:
        /// DoesNotEqual is 1 here and 5 in ComparisonType, so these convert by text, not by
        /// integer.
        /// </summary>
        [EnumMember(Value= "=")]
        Equals,
        [EnumMember(Value = "!=")]
        DoesNotEqual
    }

    public enum ColorFormat
    {
        [EnumMember(Value = "None")]
        None,
        /// <summary>
        /// Value strings are spaced labels; for example, "Eight Bit" parses to EightBitImage.
        /// </summary>
        [EnumMember(Value = "Normalized Values")]
        NormalizedValues,
        [EnumMember(Value = "Eight Bit")]
        EightBitImage,
    }

    [Serializable]
    public enum FilterDataType
    {
        Distance,
        X,
        Y,
        Z,
        Intensity,
        IncidenceAngle,
        Color,
        /// <summary>
        /// None is 7 and CF after it is 8, so the default value of this enum is Distance, not None.
        /// </summary>
        None,
        CF
    }

    [Serializable]
    public enum APIAccessory
    {
        /// <summary>
        /// ERROR is 1 and is written as "None"; no member has the value 0, so default(APIAccessory)
        /// is not a named member and Enum.IsDefined reports false for it.
        /// </summary>
        [EnumMember(Value = "None")]
        ERROR = 0x1,
        /// <summary>
        /// Device members use explicit hexadecimal numbers with gaps between them, so an integer
        /// cast to this enum may fall on no member.
        /// </summary>
        [EnumMember(Value = "Tracker")]
        APIDEVICE_TRACKER = 0x140,
        [EnumMember(Value = "iProbe")]
        APIDEVICE_IPROBE = 0x14A,
        [EnumMember(Value = "iProbe3")]
        APIDEVICE_IPROBE3 = 0x14B,
        [EnumMember(Value = "STS")]
        APIDEVICE_STS = 0x154,
        [EnumMember(Value = "iScanner")]
        APIDEVICE_ISCANNER = 0x15E,
        [EnumMember(Value = "vProbe")]
        APIDEVICE_VPROBE = 0x168,
        [EnumMember(Value = "iScan2+")]
        APIDEVICE_ISCAN2PLUS = 0x172,
        [EnumMember(Value = "nSTS")]
        APIDEVICE_NSTS = 0x17C,
        [EnumMember(Value = "iScan3")]
        APIDEVICE_ISCAN3 = 0x186,
        [EnumMember(Value = "vProbe2")]
        APIDEVICE_VPROBE2 = 0x190
    }

    [Serializable]
    public enum CoordinateSystem
    {
        [EnumMember(Value = "Cartesian")]
        Cartesian,
        [EnumMember(Value = "Spherical")]
        Spherical
    }

    public enum CartesianIdentifier
    {
        X,
        Y,
        Z,
        RX,
        RY,
        RZ
    }

    public enum ClickEventIdentifier
    {
        /// <summary>
        /// None is 0 and the default; every member is numbered by position, so a stored integer
        /// means the same command only for this exact ordering.
        /// </summary>
        None,
        Copy,
        Move,
        Rename,
        Delete,
        GroupActive,
        Hide,
        Show,
        ExportData,
        ScanLadarPath,
        ScanAllLadarPath,
        ExtractFeature,
        CalculateNormal,
        ShowNormalVector,
        HideNormalVector,
        DeleteHighlights,
        HideShowHighlights,
        ChangeColor,
        SetAsNominalFeature,
        SetAsMeasuredFeature,
        ExtractPointFeaturesFromPC,    
        GeneratePathFromFeature,       
        GeneratePathAndScanFromFeature,        
        GeneratePathAndScanFromSelectedFeatures,    
        GenerateContourPlanePath,    
        GenerateContourPlanePathAndScan,    
        VoxelDownsample,   
        PointTo,
        DumpDataWithImage,
        CreateTriangleMeshing,
        CreatePCFromPoints,
        RemoveOutlier,
        SendToPolyWorks,
        SelectAll,
        LRToolBallScan,
        LRToolBallScanAll,
        LRSetAsLaserRadarPoint,
        LTSetAsLaserTrackerPoint,
        AddFrame,
        EditFrame,
        DisplayPointFeaturesDetails,
        DisplayFeatureDetails,
        DisplayFrameDetails,
        DisplayInstrumentDetails,
        OpenPointCloudsFilteringAndDetailsOption,
        HideInstrumentRangeInfo,
        ShowInstrumentRangeInfo,
        AutoExtractMeasuredFeatureFromNominal,
        AddToReport,
        OpenReport,
        EditDefaultReportDetails,
        EditReportDetails,
        EditReportControlTemplate,
        ReportStatAnalysis,
        SaveReportAsPDF,
        SaveReportAsExcel,
        MergeReports,
        MergeReportsAndDelete,
        DisplayDimensionDetails,

        ExtractFeatureFromPoints,
        MoveInstrument,
        AddDevicePosition,
        GroupNominalAndMeasured,
        UnGroupNominalAndMeasured,
        CreateColorMap,
        SetInSpaceOrientation,
        SetDiameterTolerance,
        SetAsDatum,
        EditDatum,
        RemoveDatum,
        BatchSinglePointMeasurement,
        BatchSinglePointMeasurementLD,
        BatchSinglePointMeasurementLT,
        CADGenerateContourPath,
        CADGenerateContourPathAndScan,
        CADGenerateContourPathHighlight,
        Added,
        FitViewThisNode,
        DoAutoQVC,
        FeatureProperties,
        PathDetail,
        MeshSamplePoints,
        CalculateMesh,
        ExportDataToHSFCADFormat,
        GenerateOfflinePath,
        CADMergeToSingleCAD,
        MeshDataDetails,
        ExportMeshData,
        SubSamplePlane,
        ResetFrameToIdentity,
        LinkCADToInstrument,
        LinkNominalMeasuredMultiSelect,
        ldScalebarCalibrationTest,
        MergePointcloud,
        MirrorDataAlongPlane,
        ShowAnnotation,
        HideAnnotation,
        EditAnnotationProperties,
        GeneratePathFromSelectedFeatures,
        ConnectAllInstruments,
        DisplayFeatureGeometryControls,
        PointsLTCollectSMRsForLDLTTransformation,
        CreateADuplicateNode,    
        AssignNewDP,
        AnnotationVisibilityOn,
        AnnotationVisibilityOff
    }

    /// <summary>
    /// The Value strings name display segments.
    /// </summary>
    [Serializable]
    public enum HoopsSegmentKeyIdentifier
    {
        [EnumMember(Value = "None")]
        NONE,
        [EnumMember(Value = "CADModel")]
        CAD_MODEL,
        /// <summary>
        /// Several Values differ from the member names; for example, POINT_CLOUD is
        /// "ScanPointCloud", FEATURE_PLANE is "FeaturePlane" while its neighbours end in
        /// "Features", and MARKPOINTS is "Markpoint". Segment names must come from the Value, not
        /// the name.
        /// </summary>
        [EnumMember(Value = "ScanPointCloud")]
        POINT_CLOUD,
        [EnumMember(Value = "RsVolume")]
        RS_VOLUME,
        [EnumMember(Value = "Features")]
        FEATURES,
        [EnumMember(Value = "HighLighted")]
        HIGH_LIGHTED,
        [EnumMember(Value = "Direction")]
        DIRECTION,
        [EnumMember(Value = "Simulations")]
        SIMULATION,
        [EnumMember(Value = "Path")]
        GENERATED_PATH,
        [EnumMember(Value = "Frames")]
        FRAME,
        [EnumMember(Value = "AlignmentFrames")]
        ALIGNMENT_FRAME,
        [EnumMember(Value = "RectanglePath")]
        RECTANGLE_PATH,
        [EnumMember(Value = "NormalLinesToPC")]
        NORMAL_LINES,
        [EnumMember(Value = "PointFeatures")]
        FEATURE_POINT,
        [EnumMember(Value = "CylinderFeatures")]
        FEATURE_CYLINDER,
        [EnumMember(Value = "FeaturePlane")]
        FEATURE_PLANE,
        [EnumMember(Value = "SphereFeatures")]
        FEATURE_SPHERE,
        [EnumMember(Value = "CircleFeatures")]
        FEATURE_CIRCLE,
        [EnumMember(Value = "LineFeatures")]
        FEATURE_LINE,
        [EnumMember(Value = "ConeFeatures")]
        FEATURE_CONE,
        [EnumMember(Value = "NurbsLineFeatures")]
        FEATURE_NURBS_LINE,
        [EnumMember(Value = "PolyLineFeatures")]
        FEATURE_POLY_LINE,
        [EnumMember(Value = "SlotFeatures")]
        FEATURE_SLOT,
        [EnumMember(Value = "EdgeFeatures")]
        FEATURE_EDGE,
        /// <summary>
        /// Written "PolyGonFeatures", with a capital G, which is distinct from POLYGON's "Polygon"
        /// further down.
        /// </summary>
        [EnumMember(Value = "PolyGonFeatures")]
        FEATURE_RECTANGLE,
        [EnumMember(Value = "Instruments")]
        INSTRUMENTS,
        [EnumMember(Value = "InstrumentsRangeInfo")]
        INSTRUMENTS_RANGE_INFO,
        [EnumMember(Value = "InstrumentsLaserLine")]
        INSTRUMENTS_LASER_LINE,
        [EnumMember(Value = "InstrumentsAccessory")]
        INSTRUMENTS_ACCESSORY,
        [EnumMember(Value = "InstrumentsAccessorySMR")]
        INSTRUMENTS_ACCESSORY_SMR,
        [EnumMember(Value = "InstrumentsAccessorySTS")]
        INSTRUMENTS_ACCESSORY_STS,
        [EnumMember(Value = "InstrumentsAccessoryVProbe")]
        INSTRUMENTS_ACCESSORY_VPROBE,
        [EnumMember(Value = "InstrumentsAccessoryiScan3d")]
        INSTRUMENTS_ACCESSORY_ISCAN3D,
        [EnumMember(Value = "SixDOFScanPointCloud")]
        SIX_DOF_POINT_CLOUD,
        [EnumMember(Value = "CADAutoFeature")]
        CAD_AUTO_FEATURE,
        [EnumMember(Value = "CADAutoFeatureCircle")]
        CAD_AUTO_FEATURE_CIRCLE,
        [EnumMember(Value = "CADAutoFeatureSphere")]
        CAD_AUTO_FEATURE_SPHERE,
        [EnumMember(Value = "CADAutoFeatureCylinder")]
        CAD_AUTO_FEATURE_CYLINDER,
        [EnumMember(Value = "Markers")]
        MARKERS,
        [EnumMember(Value = "TargetPoints")]
        TARGET_POINTS,
        [EnumMember(Value = "Relationship")]
        RELATIONSHIPS,
        [EnumMember(Value = "DistanceRelationship")]
        RELATIONSHIPS_DISTANCE,
        [EnumMember(Value = "AngleRelationship")]
        RELATIONSHIPS_ANGLE,
        [EnumMember(Value = "Model")]
        MODEL,
        [EnumMember(Value = "Annotations")]
        ANNOTATIONS,
        [EnumMember(Value = "Polygon")]
        POLYGON,
        [EnumMember(Value = "Mesh")]
        MESH,
        [EnumMember(Value = "Floor")]
        FLOOR,
        [EnumMember(Value = "Markpoint")]
        MARKPOINTS,
        [EnumMember(Value = "MarkpointReflective")]
        MARKPOINT_REFLECTIVE,
        [EnumMember(Value = "MarkpointBlack")]
        MARKPOINT_BLACK,
        [EnumMember(Value = "FeatureNormalVector")]
        FEATURE_NORMAL_VECTOR,
        [EnumMember(Value = "SupportingInstruments")]
        SUPPORTING_INSTRUMENTS
    }

    [Serializable]
    public enum ExportCADType
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "STL")]
        STL
    }

    [Serializable]
    public enum AnnotationDisplaySettings
    {
        [EnumMember(Value = "Name")]
        Name,
        [EnumMember(Value = "Basic")]
        Basic,
        [EnumMember(Value = "OnlyPointNames")]
        OnlyPointNames
    }

    [Serializable]
    public enum AnnotationSizeSettings
    {
        [EnumMember(Value = "Small")]
        Small,
        [EnumMember(Value = "Medium")]
        Medium,
        [EnumMember(Value = "Large")]
        Large
    }

    [Serializable]
    public enum FeatureInSpaceOrientation
    {
        [EnumMember(Value = "Internal")]
        Internal,
        [EnumMember(Value = "External")]
        External
    }

    [Serializable]
    public enum ColorMapType
    {
        [EnumMember(Value = "Normal")]
        Normal,
        [EnumMember(Value = "CADInspectionColorMap")]
        CADInspectionColorMap
    }

    [Serializable]
    public enum AngleUnitType
    {
        /// <summary>
        /// Value strings are unit abbreviations: "deg", "rad" and "arcsec".
        /// </summary>
        [EnumMember(Value = "deg")]
        AngleUnit_Deg,
        [EnumMember(Value = "rad")]
        AngleUnit_Rad,
        [EnumMember(Value = "arcsec")]
        AngleUnit_ArcSec
    }

    [Serializable]
    public enum ApplicationWindowState
    {
        [EnumMember(Value = "Restore")]
        Restore,
        [EnumMember(Value = "Minimized")]
        Minimized,
        [EnumMember(Value = "Maximized")]
        Maximized,
        [EnumMember(Value = "Hidden")]
        Hidden
    }

    public enum DeviceStatusCode
    {
        /// <summary>
        /// getErrorCode maps Fail, Normal and Resetting to separate error statuses, and UnMonitored
        /// falls to its default branch.
        /// </summary>
        Normal = 0,
        Resetting = 1,
        Fail = 2,
        UnMonitored =3
    }

    public enum DataEditOperations : ushort
    {
        /// <summary>
        /// Backed by ushort rather than int; None is 0 and therefore the default.
        /// </summary>
        None = 0, Add = 1, Delete = 2, Rename = 3, ReAssign = 4
    }

    [Serializable]
    public enum ConnectionType
    {
        [EnumMember(Value = "Connect")]
        Connect,
        [EnumMember(Value = "Disconnect")]
        Disconnect,
        [EnumMember(Value = "Toggle")]
        Toggle
    }

    public enum ExportDataFormat
    {
        /// <summary>
        /// In each Value, "IJK" stands where the member name has Nx_Ny_Nz; for example, "XYZ IJK
        /// RGB" is X_Y_Z_Nx_Ny_Nz_R_G_B. "AzElDist" and "DistAzEl" differ only in order but are
        /// separate members.
        /// </summary>
        [EnumMember(Value = "XYZ")]
        X_Y_Z,
        [EnumMember(Value = "XYZ IJK")]
        X_Y_Z_Nx_Ny_Nz,
        [EnumMember(Value = "XYZ IJK RGB")]
        X_Y_Z_Nx_Ny_Nz_R_G_B,
        [EnumMember(Value = "XYZ Pitch Yaw Roll")]
        X_Y_Z_Pitch_Yaw_Roll,
        [EnumMember(Value = "Name XYZ Pitch Yaw Roll")]
        NAME_X_Y_Z_Pitch_Yaw_Roll,
        [EnumMember(Value = "XYZ Pitch Yaw Roll IJK")]
        X_Y_Z_Pitch_Yaw_Roll_Nx_Ny_Nz,
        [EnumMember(Value = "AzElDist")]
        Az_El_Dist,
        [EnumMember(Value = "DistAzEl")]
        Dist_Az_El,
        [EnumMember(Value = "Name XYZ")]
        NAME_X_Y_Z,
        [EnumMember(Value = "Name XYZ IJK")]
        NAME_X_Y_Z_Nx_Ny_Nz,
        [EnumMember(Value = "Name AzElDist")]
        NAME_Az_El_Dist,
        /// <summary>
        /// Declared last, so its value is 11 rather than next to X_Y_Z_Nx_Ny_Nz_R_G_B at 2.
        /// </summary>
        [EnumMember(Value = "XYZ IJK RGB Intensity")]
        X_Y_Z_Nx_Ny_Nz_R_G_B_Intensity
    }

    public enum ExportDataFormat6DOF
    {
        X_Y_Z,
        X_Y_Z_Pich_Yaw_Roll
    }

    public enum ExportFileExtension
    {
        /// <summary>
        /// Value strings are upper-case extensions with no leading dot.
        /// </summary>
        [EnumMember(Value = "TXT")]
        TXT,
        [EnumMember(Value = "XYZ")]
        XYZ,
        [EnumMember(Value = "CSV")]
        CSV,
        [EnumMember(Value = "IGS")]
        IGS
    }


    public enum AnnotationUpdateType
    {
        UpdateAll,
        UpdateFeatureValues,
        UpdateSize
    }

    [Serializable]
    public enum AutoFeatureExtractPCSelectionType
    {
        [EnumMember(Value = "Boundary Points")]
        BoundaryPoints,
        [EnumMember(Value = "Surface Points")]
        SurfacePoints,
        /// <summary>
        /// The member AllPointCloudsInVicinity is written and parsed as "Everything".
        /// </summary>
        [EnumMember(Value = "Everything")]
        AllPointCloudsInVicinity,
        [EnumMember(Value = "Specific PC")]
        SpecificPC
    }

    public enum FrameConstructionType
    {
        [EnumMember(Value = "Three-Features")]
        ThreeFeatures,
        /// <summary>
        /// The member ThreeTwoOne is written and parsed as "3-2-1".
        /// </summary>
        [EnumMember(Value = "3-2-1")]
        ThreeTwoOne,
        [EnumMember(Value = "Three-Points")]
        ThreePoints
    }

    public enum ConstructMethod
    {
        [EnumMember(Value = "Numerical")]
        Numerical,
        [EnumMember(Value = "Intersection")]
        Intersection,
        [EnumMember(Value = "Projection")]
        Projection,
        [EnumMember(Value = "Features")]
        Features
    }

    public enum FeatureNominalType
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "Nominal")]
        Nominal,
        [EnumMember(Value = "Measured")]
        Measured,
        [EnumMember(Value = "CADAutoExtracted")]
        CADAutoExtracted
    }

    [Serializable]
    public enum FeatureType
    {
        /// <summary>
        /// Circle is 0 and is the default. Rectangle keeps the text "Rectangle" here, unlike
        /// ExtractFeaturesEnum.
        /// </summary>
        [EnumMember(Value = "Circle")]
        Circle,
        [EnumMember(Value = "Cone")]
        Cone,
        [EnumMember(Value = "Cylinder")]
        Cylinder,
        [EnumMember(Value = "Edge")]
        Edge,
        [EnumMember(Value = "Line")]
        Line,
        [EnumMember(Value = "Point")]
        Point,
        [EnumMember(Value = "Plane")]
        Plane,
        [EnumMember(Value = "Sphere")]
        Sphere,
        [EnumMember(Value = "Slot")]
        Slot,
        [EnumMember(Value = "Rectangle")]
        Rectangle,
        [EnumMember(Value = "None")]
        None
    }

    public enum AutoSaveFrequency
    {
        /// <summary>
        /// None takes the implicit value 0. Every other value equals its Value's duration in
        /// milliseconds; for example, TwentyMinutes is 20 × 60 × 1000 = 1,200,000.
        /// </summary>
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "1 minute")]
        OneMinute = 60000,
        [EnumMember(Value = "2 minutes")]
        TwoMinutes = 120000,
        [EnumMember(Value = "5 minutes")]
        FiveMinutes = 300000,
        [EnumMember(Value = "10 minutes")]
        TenMinutes = 600000,
        [EnumMember(Value = "20 minutes")]
        TwentyMinutes = 1200000,
        [EnumMember(Value = "30 minutes")]
        ThirtyMinutes = 1800000,
        [EnumMember(Value = "1 hour")]
        OneHour = 3600000,
        [EnumMember(Value = "2 hours")]
        TwoHour = 7200000
    }

    public enum EulerType
    {
        /// <summary>
        /// JointFormat is set to -1 and the next member counts on from it, so EulerRxRypRzpp is 0
        /// (and the default) and EulerQuaternion is 6.
        /// </summary>
        JointFormat = -1,
        EulerRxRypRzpp,
        EulerRzRypRxpp,
        EulerRzRypRzpp,
        EulerRzRxpRzpp,
        EulerRxRyRz,
        EulerRzRyRx,
        EulerQuaternion
    }

    [Serializable]
    public enum DataUpdateTypeEnum
    {
        Added,
        Deleted,
        Renamed
    }

    /// <summary>
    /// Marked DataContract with a bare EnumMember on every member, so DataContractSerializer writes
    /// the member names, such as FrameOperation_Added. In a DataContract enum, a member without
    /// EnumMember could not be serialized.
    /// </summary>
    [DataContract]
    public enum FrameOperation
    {
        [EnumMember]
        FrameOperation_Added = 0,
        [EnumMember]
        FrameOperation_Delete,
        [EnumMember]
        FrameOperation_Rename,
        [EnumMember]
        FrameOperation_SetActive
    }

    [Serializable]
    public enum GDTType
    {
        /// <summary>
        /// There are no Value strings here; Circularity is 0 and the default, and None is last at
        /// 9.
        /// </summary>
        Circularity,
        Cylindricity,
        Flatness,
        Straightness,
        Parallelism,
        Perpendicularity,
        Angularity,
        Position,
        SurfaceProfile,
        None
    }
}
