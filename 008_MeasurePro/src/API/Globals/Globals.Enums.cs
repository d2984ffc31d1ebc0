/*
 * Declares the enumerations shared across the API.Globals namespace: sounds, script and robot
 * states, project tree node kinds, point cloud and report options, PLC and SPC message
 * identifiers, serial parity, statistics, and the sub-methods for building geometric features.
 * Each type is a plain enum with no state or behaviour. Many members carry an EnumMemberAttribute
 * whose Value is the text that serializers honouring that attribute use in place of the member
 * name, and that text can differ from the name. Apart from ReportHeaderCount, every member takes
 * an implicit ordinal counting from zero in declaration order, so inserting, removing or
 * reordering members shifts every later number and changes what stored numeric values read back
 * as.
 */
using System;
using System.Linq;
using API;
using System.Windows.Documents;
using API.Globals;

namespace API.Globals
{
    #region ENUMS
    /// <summary>
    /// Ordinals run from DataCollectionSuccess at 0 to BeamBreak at 7, so a PlaySound field that is
    /// never assigned reads as DataCollectionSuccess.
    /// </summary>
    [Serializable]
    public enum PlaySound
    {
        DataCollectionSuccess,
        DataCollectionFailed,
        TaskFailure,
        HomingSuccess,
        HomingFailed,
        Scanning,
        SearchFocus,
        BeamBreak
    }
    /// <summary>
    /// None is 0 and so the default. Declaration order puts Loaded (5), Started (6) and Aborted (7)
    /// after Completed (3) and Error (4), so a numeric test such as state &gt;= Completed is also
    /// true for those three; compare against individual members instead.
    /// </summary>
    public enum SciptCurrentState
    {
        None,
        Run,
        Record,
        Completed,
        Error,
        Loaded,
        Started,
        Aborted
    }
    /// <summary>
    /// Teach is 0 and so the value of an unset mode. Run here is 2, while SciptCurrentState.Run is
    /// 1, so the two same-named members cannot be exchanged by casting.
    /// </summary>
    public enum RobotOperationMode
    {
        Teach,
        Remote,
        Run
    }
    // Node Types
    [Serializable]
    public enum NodeType
    {
        /// <summary>
        /// The trailing comments record each ordinal, from None at 0 to LaserTrackers at 36, and
        /// they match the implicit numbering only while no member is inserted or moved. Most
        /// categories come as a Parent/Leaf pair with the parent on the lower ordinal, e.g.
        /// CADParentNode 3 and CADLeafNode 4, and the quoted text ("CAD Parent") is the serialized
        /// form rather than the member name.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None, //0
        [System.Runtime.Serialization.EnumMember(Value = "Root")]
        Root, //1
        [System.Runtime.Serialization.EnumMember(Value = "Group")]
        Group, //2
        [System.Runtime.Serialization.EnumMember(Value = "CAD Parent")]
        CADParentNode, //3
        [System.Runtime.Serialization.EnumMember(Value = "CAD Leaf")]
        CADLeafNode, //4 
        [System.Runtime.Serialization.EnumMember(Value = "Pointcloud Parent")]
        PointCloudsParentNode, //5
        [System.Runtime.Serialization.EnumMember(Value = "Pointcloud Leaf")]
        PointCloudsLeafNode, //6
        [System.Runtime.Serialization.EnumMember(Value = "Path Parent")]
        GeneratedPathsParentNode, //7
        [System.Runtime.Serialization.EnumMember(Value = "Path Leaf")]
        GeneratedPathsLeafNode, //8
        [System.Runtime.Serialization.EnumMember(Value = "Features Parent")]
        FeaturesParentNode, //9
        [System.Runtime.Serialization.EnumMember(Value = "Features Leaf")]
        FeaturesLeafNode, //10
        [System.Runtime.Serialization.EnumMember(Value = "Points Parent")]
        PointsParentNode, //11
        [System.Runtime.Serialization.EnumMember(Value = "Points Leaf")]
        PointsLeafNode, //12
        [System.Runtime.Serialization.EnumMember(Value = "Coordinate Frame Parent")]
        CoordinateFrameParentNode, //13
        [System.Runtime.Serialization.EnumMember(Value = "Coordinate Frame Leaf")]
        CoordinateFrameLeafNode, //14
        [System.Runtime.Serialization.EnumMember(Value = "Script Parent")]
        ScriptParentNode, //15
        [System.Runtime.Serialization.EnumMember(Value = "Script Argument")]
        ScriptArgumentNode, //16
        [System.Runtime.Serialization.EnumMember(Value = "Instrument Parent")]
        InstrumentParentNode, //17
        [System.Runtime.Serialization.EnumMember(Value = "Instrument Leaf")]
        InstrumentLeafNode, //18
        [System.Runtime.Serialization.EnumMember(Value = "Six DoF Parent")]
        SixDofParentNode, //19
        [System.Runtime.Serialization.EnumMember(Value = "Six DoF Leaf")]
        SixDofLeafNode, //20
        [System.Runtime.Serialization.EnumMember(Value = "Mesh Parent")]
        MeshParentNode, //21
        [System.Runtime.Serialization.EnumMember(Value = "Mesh Leaf")]
        MeshLeafNode, //22
        [System.Runtime.Serialization.EnumMember(Value = "Report Parent")]
        ReportParentNode, //23
        [System.Runtime.Serialization.EnumMember(Value = "Report Leaf")]
        ReportLeafNode, //24
        [System.Runtime.Serialization.EnumMember(Value = "Relationship Parent")]
        RelationshipsParentNode, //25
        [System.Runtime.Serialization.EnumMember(Value = "Relationship Leaf")]
        RelationshipsLeafNode, //26
        [System.Runtime.Serialization.EnumMember(Value = "Colormap Parent")]
        ColorMapParentNode, //27
        [System.Runtime.Serialization.EnumMember(Value = "Colormap Leaf")]
        ColorMapLeafNode, //28
        [System.Runtime.Serialization.EnumMember(Value = "Device Position Parent")]
        DevicePositionParentNode, //29
        [System.Runtime.Serialization.EnumMember(Value = "Device Position Leaf")]
        DevicePositionLeafNode, //30
        /// <summary>
        /// DevicePositionEndNode (31) and CADContourPathDetailsLeafNode (32) belong to no
        /// parent/leaf pair, so the parent/leaf pattern that runs from 3/4 to 29/30 resumes only at
        /// SupportingInstrument, 33/34.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "Device Position End")]
        DevicePositionEndNode, //31
        [System.Runtime.Serialization.EnumMember(Value = "CAD Contour Path Details Leaf")]
        CADContourPathDetailsLeafNode, //32 for graph
        [System.Runtime.Serialization.EnumMember(Value = "Supporting Instrument Parent")]
        SupportingInstrumentParentNode, //33
        [System.Runtime.Serialization.EnumMember(Value = "Supporting Instrument Leaf")]
        SupportingInstrumentLeafNode, //34
        /// <summary>
        /// LADAR (35) and LaserTrackers (36) carry neither a Parent nor a Leaf suffix.
        /// NodeType.LADAR is a different value from PointCloudGeneratedInstrument.LADAR (1), even
        /// though both share the same name and serialized text.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "LADAR")]
        LADAR, //35
        [System.Runtime.Serialization.EnumMember(Value = "Laser Trackers")]
        LaserTrackers, //36
    }

    /// <summary>
    /// Folds NodeType's parent/leaf pairs into single kinds and adds AlignmentNode, which has no
    /// NodeType member of that name. Ordinals agree with NodeType only for 0 to 3 (None, Root,
    /// Group, CADNode/CADParentNode); PointCloudsNode is 4 here, but 4 in NodeType is CADLeafNode,
    /// so converting between the two must go by name or an explicit mapping, not a cast.
    /// </summary>
    public enum NodeTypeNew
    {
        None,
        Root,
        Group,
        CADNode,
        PointCloudsNode,
        GeneratedPathsNode,
        FeaturesNode,
        PointsNode,
        AlignmentNode,
        ScriptNode,
        InstrumentNode,
        SixDofNode,
    }
    /// <summary>
    /// Statistical is 0 and so the default. Each serialized text equals its member name, so
    /// name-based and EnumMember-based serialization give the same string.
    /// </summary>
    [Serializable]
    public enum OutlierRemovalMethod
    {
        [System.Runtime.Serialization.EnumMember(Value = "Statistical")]
        Statistical,
        [System.Runtime.Serialization.EnumMember(Value = "Radius")]
        Radius,
    }
    [Serializable]
    public enum PCColorMapTypes
    {
        /// <summary>
        /// The first three members serialize to short codes (PCMRG, PCMRGB, PCMGS), while the last
        /// three serialize to their full member names, so stored text for this type mixes both
        /// forms. PCColorMapTypes_RG, at 0, is the default.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "PCMRG")]
        PCColorMapTypes_RG, // from red to green
        [System.Runtime.Serialization.EnumMember(Value = "PCMRGB")]
        PCColorMapTypes_RGB, // from red to green to blue
        [System.Runtime.Serialization.EnumMember(Value = "PCMGS")]
        PCColorMapTypes_GrayScale, // from 0 to 255
        [System.Runtime.Serialization.EnumMember(Value = "PCColorMapTypes_Multiple")]
        PCColorMapTypes_Multiple,
        [System.Runtime.Serialization.EnumMember(Value = "PCColorMapTypes_BiDirectional")]
        PCColorMapTypes_BiDirectional,
        [System.Runtime.Serialization.EnumMember(Value = "PCColorMapTypes_RedYellowGreen")]
        PCColorMapTypes_RedYellowGreen
    }
    /// <summary>
    /// The trailing comments give each member's ordinal, from None 00 to ScanFinished 21, and they
    /// match the implicit numbering. Any numeric form of an identifier therefore depends on this
    /// order: appending after ScanFinished keeps existing numbers, while inserting shifts all that
    /// follow.
    /// </summary>
    [Serializable]
    public enum PLCProtocolIdentifiers
    {
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None,//00
        [System.Runtime.Serialization.EnumMember(Value = "Ping")]
        Ping, //01
        [System.Runtime.Serialization.EnumMember(Value = "Pong")]
        Pong, //02
        [System.Runtime.Serialization.EnumMember(Value = "ACK")]
        ACK, //03
        [System.Runtime.Serialization.EnumMember(Value = "StartScan")]
        StartScan, //04
        [System.Runtime.Serialization.EnumMember(Value = "ScanResult")]
        ScanResult,//05
        [System.Runtime.Serialization.EnumMember(Value = "ProductInfo")]
        ProductInfo,//06
        [System.Runtime.Serialization.EnumMember(Value = "ProductID")]
        ProductID,//07
        [System.Runtime.Serialization.EnumMember(Value = "ScanMode")]
        ScanMode,//08
        [System.Runtime.Serialization.EnumMember(Value = "FullScan")]
        FullScan,//09
        [System.Runtime.Serialization.EnumMember(Value = "RedoScan")]
        RedoScan,//10
        [System.Runtime.Serialization.EnumMember(Value = "Reason")]
        Reason,//11
        [System.Runtime.Serialization.EnumMember(Value = "GapFiller")]
        GapFiller,//12
        [System.Runtime.Serialization.EnumMember(Value = "HoleInspection")]
        HoleInspection,//13
        [System.Runtime.Serialization.EnumMember(Value = "HardwareInspection")]
        HardwareInspection,//14
        [System.Runtime.Serialization.EnumMember(Value = "LADARFailure")]
        LADARFailure,//15
        [System.Runtime.Serialization.EnumMember(Value = "AbortOperation")]
        AbortOperation,//16
        [System.Runtime.Serialization.EnumMember(Value = "ScanStatus")]
        ScanStatus,//17
        [System.Runtime.Serialization.EnumMember(Value = "ScanPass")]
        ScanPass,//18
        [System.Runtime.Serialization.EnumMember(Value = "ScanFailed")]
        ScanFailed,//19
        [System.Runtime.Serialization.EnumMember(Value = "ModelID")]
        ModelID,//20
        [System.Runtime.Serialization.EnumMember(Value = "ScanFinished")]
        ScanFinished,//21

    }
    /// <summary>
    /// Member names and their 0 to 4 ordinals match System.IO.Ports.Parity, so a numeric cast
    /// between the two lines up only while this order is kept.
    /// </summary>
    [Serializable]
    public enum Parity
    {
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None,
        [System.Runtime.Serialization.EnumMember(Value = "Odd")]
        Odd,
        [System.Runtime.Serialization.EnumMember(Value = "Even")]
        Even,
        [System.Runtime.Serialization.EnumMember(Value = "Mark")]
        Mark,
        [System.Runtime.Serialization.EnumMember(Value = "Space")]
        Space,
    }
    /// <summary>
    /// Because the enum carries DataContractAttribute, DataContractSerializer includes only members
    /// marked with EnumMember. Here that mark has no Value, so the member name itself is the
    /// serialized text. A member added without the mark is left out of the contract.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public enum PointCloudOperation
    {
        [System.Runtime.Serialization.EnumMember]
        PointCloudOperation_Delete,
        [System.Runtime.Serialization.EnumMember]
        PointCloudOperation_Rename
    }
    /// <summary>
    /// No EnumMember attributes here, so a name-based serializer writes the full prefixed name,
    /// e.g. PointCloudType_Surface. Surface, at 0, is the default.
    /// </summary>
    [Serializable]
    public enum PointCloudType
    {
        PointCloudType_Surface,
        PointCloudType_Boundary,
        PointCloudType_HeatMap
    }
    /// <summary>
    /// None is 0, so a point cloud whose instrument is never set reads as None. Each serialized
    /// text equals its member name ignoring case (IScan3D/ISCAN3D, vProbe/VPROBE), so Enum.Parse
    /// with ignoreCase true finds the same member from stored text.
    /// </summary>
    [Serializable]
    public enum PointCloudGeneratedInstrument
    {
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None,
        [System.Runtime.Serialization.EnumMember(Value = "LADAR")]
        LADAR,
        [System.Runtime.Serialization.EnumMember(Value = "IScan3D")]
        ISCAN3D,
        [System.Runtime.Serialization.EnumMember(Value = "iScanTech")]
        ISCANTECH,
        [System.Runtime.Serialization.EnumMember(Value = "vProbe")]
        VPROBE,
        [System.Runtime.Serialization.EnumMember(Value = "Progage")]
        PROGAGE,
        [System.Runtime.Serialization.EnumMember(Value = "Tracker")]
        TRACKER,
    }

    /// <summary>
    /// Built the same way as PointCloudOperation but a separate type. PointOperation_Delete and
    /// PointCloudOperation_Delete are both 0, yet neither converts to the other without a cast.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute]
    public enum PointOperation
    {
        [System.Runtime.Serialization.EnumMember]
        PointOperation_Delete,
        [System.Runtime.Serialization.EnumMember]
        PointOperation_Rename
    }
    /// <summary>
    /// SinglePoint (0) is the default. The serialized texts contain spaces ("Single Point"), so
    /// Enum.Parse, which matches member names or numbers, cannot read them back.
    /// </summary>
    public enum ProbingType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Single Point")]
        SinglePoint,
        [System.Runtime.Serialization.EnumMember(Value = "Stable Point")]
        StablePoint,
        [System.Runtime.Serialization.EnumMember(Value = "Continuous Time")]
        ContinuousTime,
        [System.Runtime.Serialization.EnumMember(Value = "Continuous Distance")]
        ContinuousDistance
    }
    /// <summary>
    /// None is 0 and the default; LED, Low and High follow as 1, 2 and 3.
    /// </summary>
    public enum RSCameraExposure
    { None, LED, Low, High }
    /// <summary>
    /// ALONE is 0 and so the default stitching method; TRACKER is 1 and PHOTOGRAMMETRY is 2.
    /// </summary>
    public enum RSStitchingMethod
    { ALONE, TRACKER, PHOTOGRAMMETRY }
    /// <summary>
    /// Distance (0) is the default. Distance and Angle also exist in ReportItemProperty (8, 9) and
    /// ReportItemType (9, 10) with different ordinals, so the three types convert only by name.
    /// </summary>
    [Serializable]
    public enum RelationshipType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Distance")]
        Distance,
        [System.Runtime.Serialization.EnumMember(Value = "Angle")]
        Angle,
        [System.Runtime.Serialization.EnumMember(Value = "FrameToFrame")]
        FrameToFrame
    }
    /// <summary>
    /// Unlike every other enum here, the values are explicit and equal the column count listed in
    /// each comment, and each richer layout builds on a smaller one: 3 XYZ + Distance + %Difference
    /// = 5, 3 + NomX/NomY/NomZ = 6, and 5 + three nominal coordinates + NomDistance = 9. No member
    /// is 0, so default(ReportHeaderCount) names no member, and a count such as 4 cast to this type
    /// gives a value that Enum.IsDefined reports as undefined.
    /// </summary>
    [Serializable]
    public enum ReportHeaderCount
    {
        // Measurement File Types
        MeasData = 3, // (X - Y - Z)
        // Distance File Types
        MeasDistanceData = 5, // (X - Y - Z - Distance - %Difference)
        // Nominal File Types
        NomMeasData = 6, // (X - Y - Z - NomX - NomY - NomZ)
        // Nominal Distance File Types
        NomMeasDistanceData = 9, // (X - Y - Z - Distance - %Difference - NomX - NomY - NomZ - NomDistance)
    }
    /// <summary>
    /// Ordinals run from Center 0 to Vertex 25. Several texts add a component suffix, "(XYZ)" for
    /// positions and "(IJK)" for directions, so the serialized text differs from the member name
    /// for those members and for every multi-word member.
    /// </summary>
    [Serializable]
    public enum ReportItemProperty
    {
        [System.Runtime.Serialization.EnumMember(Value = "Center (XYZ)")]
        Center,
        [System.Runtime.Serialization.EnumMember(Value = "Apex (XYZ)")]
        Apex,
        [System.Runtime.Serialization.EnumMember(Value = "Normal (IJK)")]
        Normal,
        [System.Runtime.Serialization.EnumMember(Value = "Axis (IJK)")]
        Axis,
        [System.Runtime.Serialization.EnumMember(Value = "Diameter")]
        Diameter,
        [System.Runtime.Serialization.EnumMember(Value = "Height")]
        Height,
        [System.Runtime.Serialization.EnumMember(Value = "Length")]
        Length,
        [System.Runtime.Serialization.EnumMember(Value = "Width")]
        Width,
        [System.Runtime.Serialization.EnumMember(Value = "Distance")]
        Distance,
        [System.Runtime.Serialization.EnumMember(Value = "Angle")]
        Angle,
        [System.Runtime.Serialization.EnumMember(Value = "Distance To Apex")]
        DistanceToApex,
        [System.Runtime.Serialization.EnumMember(Value = "Apex Angle")]
        ApexAngle,
        [System.Runtime.Serialization.EnumMember(Value = "Transformation Matrix")]
        TransformationMatrix,
        [System.Runtime.Serialization.EnumMember(Value = "X Distance")]
        XDistance,
        [System.Runtime.Serialization.EnumMember(Value = "Y Distance")]
        YDistance,
        [System.Runtime.Serialization.EnumMember(Value = "Z Distance")]
        ZDistance,
        [System.Runtime.Serialization.EnumMember(Value = "XY Angle")]
        XYAngle,
        [System.Runtime.Serialization.EnumMember(Value = "YZ Angle")]
        YZAngle,
        [System.Runtime.Serialization.EnumMember(Value = "XZ Angle")]
        XZAngle,
        [System.Runtime.Serialization.EnumMember(Value = "RMS")]
        RMS,
        [System.Runtime.Serialization.EnumMember(Value = "Creation Time")]
        CreationTime,
        [System.Runtime.Serialization.EnumMember(Value = "Device Position")]
        DevicePosition,
        [System.Runtime.Serialization.EnumMember(Value = "Coordinate Frame")]
        CoordinateFrame,
        [System.Runtime.Serialization.EnumMember(Value = "Distance A")]
        DistanceA,
        [System.Runtime.Serialization.EnumMember(Value = "Distance B")]
        DistanceB,
        [System.Runtime.Serialization.EnumMember(Value = "Vertex")]
        Vertex
    }
    /// <summary>
    /// None is declared last (13) rather than first, so default(ReportItemType) and any unassigned
    /// field read as Circle (0), not None; "no type" has to be assigned explicitly. CoordinateFrame
    /// is 12 here but 22 in ReportItemProperty.
    /// </summary>
    [Serializable]
    public enum ReportItemType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Circle")]
        Circle,
        [System.Runtime.Serialization.EnumMember(Value = "Cylinder")]
        Cylinder,
        [System.Runtime.Serialization.EnumMember(Value = "Cone")]
        Cone,
        [System.Runtime.Serialization.EnumMember(Value = "Line")]
        Line,
        [System.Runtime.Serialization.EnumMember(Value = "Point")]
        Point,
        [System.Runtime.Serialization.EnumMember(Value = "Plane")]
        Plane,
        [System.Runtime.Serialization.EnumMember(Value = "Sphere")]
        Sphere,
        [System.Runtime.Serialization.EnumMember(Value = "Slot")]
        Slot,
        [System.Runtime.Serialization.EnumMember(Value = "Rectangle")]
        Rectangle,
        [System.Runtime.Serialization.EnumMember(Value = "Distance")]
        Distance,
        [System.Runtime.Serialization.EnumMember(Value = "Angle")]
        Angle,
        [System.Runtime.Serialization.EnumMember(Value = "Alignment Frame")]
        AlignmentFrame,
        [System.Runtime.Serialization.EnumMember(Value = "Coordinate Frame")]
        CoordinateFrame,
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None
    }
    /// <summary>
    /// Resampling_none is 0, and each later member's suffix is 2 raised to its ordinal:
    /// Resampling_2 is 1 and Resampling_8 is 3 (2^3 = 8), up to Resampling_64 at 6.
    /// </summary>
    [Serializable]
    public enum ResamplingCrtiteria
    {
        Resampling_none,
        Resampling_2,
        Resampling_4,
        Resampling_8,
        Resampling_16,
        Resampling_32,
        Resampling_64
    };
    /// <summary>
    /// ERROR_NONE is 0, so an unset code means no error; ERROR_UNKNOWN is last, at 4.
    /// </summary>
    public enum RobotErrorCode
    {
        ERROR_NONE,
        ERROR_ROBOT_UNCONNECTED,
        ERROR_ROBOT_ERRORSTATUS,
        ERROR_ROBOT_RECOVERING,
        ERROR_UNKNOWN
    }
    /// <summary>
    /// None is declared last (8), so default(RobotType) and any unassigned field read as FANUC (0),
    /// not None.
    /// </summary>
    public enum RobotType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Fanuc")]
        FANUC,
        [System.Runtime.Serialization.EnumMember(Value = "Zalvirio")]
        ZALVIRIO,
        [System.Runtime.Serialization.EnumMember(Value = "CMM")]
        CMM,
        [System.Runtime.Serialization.EnumMember(Value = "Siasun")]
        SIASUN,
        [System.Runtime.Serialization.EnumMember(Value = "ABB")]
        ABB,
        [System.Runtime.Serialization.EnumMember(Value = "Kuka")]
        KUKA,
        /// <summary>
        /// Within RobotType, this is the only member whose serialized text is not its name ignoring
        /// case: ZALRELIN is written and read as "NBT", so parsing stored text by member name will
        /// not find it.
        /// </summary>
        [System.Runtime.Serialization.EnumMember(Value = "NBT")]
        ZALRELIN,
        [System.Runtime.Serialization.EnumMember(Value = "Staubli")]
        STAUBLI,
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None

    }
    /// <summary>
    /// OneHalfInch (0) is the default, and its serialized text, OneAndHalfInch, differs from its
    /// name. Going by the trailing comments, the sizes run 1.5, 0.5 and 7/8 inch, so ordinal order
    /// does not follow size.
    /// </summary>
    public enum SMRSize
    {
        [System.Runtime.Serialization.EnumMember(Value = "OneAndHalfInch")]
        OneHalfInch, //One and Half Inch
        [System.Runtime.Serialization.EnumMember(Value = "HalfInch")]
        HalfInch,//Half Inch
        [System.Runtime.Serialization.EnumMember(Value = "SeventhEigthInch")]
        SeventhEigthInch,//7/8 Inch
    }
    /// <summary>
    /// Shares member names with PLCProtocolIdentifiers, but only None to ProductID (0 to 7, apart
    /// from ScanFinished) keep the same numbers. ScanFinished is 4 here and 21 there, and Reason is
    /// 8 here and 11 there, so converting between the two must go by name, never by a numeric cast.
    /// </summary>
    [Serializable]
    public enum SPCProtocolIdentifiers
    {
        [System.Runtime.Serialization.EnumMember(Value = "None")]
        None,
        [System.Runtime.Serialization.EnumMember(Value = "Ping")]
        Ping,
        [System.Runtime.Serialization.EnumMember(Value = "Pong")]
        Pong,
        [System.Runtime.Serialization.EnumMember(Value = "ACK")]
        ACK,
        [System.Runtime.Serialization.EnumMember(Value = "ScanFinished")]
        ScanFinished,
        [System.Runtime.Serialization.EnumMember(Value = "ScanResult")]
        ScanResult,
        [System.Runtime.Serialization.EnumMember(Value = "ProductInfo")]
        ProductInfo,
        [System.Runtime.Serialization.EnumMember(Value = "ProductID")]
        ProductID,
        [System.Runtime.Serialization.EnumMember(Value = "Reason")]
        Reason,
        [System.Runtime.Serialization.EnumMember(Value = "GapFiller")]
        GapFiller,
        [System.Runtime.Serialization.EnumMember(Value = "HoleInspection")]
        HoleInspection,
        [System.Runtime.Serialization.EnumMember(Value = "HardwareInspection")]
        HardwareInspection,
        [System.Runtime.Serialization.EnumMember(Value = "ScanStatus")]
        ScanStatus,
        [System.Runtime.Serialization.EnumMember(Value = "ScanPass")]
        ScanPass,
        [System.Runtime.Serialization.EnumMember(Value = "ScanFailed")]
        ScanFailed,
    }
    /// <summary>
    /// ItemNumber (0) is the default. CreationTime is 2 here but 20 in ReportItemProperty, even
    /// though both serialize to "Creation Time".
    /// </summary>
    [Serializable]
    public enum ScatterXAxisType
    {
        [System.Runtime.Serialization.EnumMember(Value = "Item Number")]
        ItemNumber,
        [System.Runtime.Serialization.EnumMember(Value = "Item Name")]
        ItemName,
        [System.Runtime.Serialization.EnumMember(Value = "Creation Time")]
        CreationTime
    }
    /// <summary>
    /// JogTo is 0 and so the default; JogBy is 1. Both serialized texts equal their member names.
    /// </summary>
    [Serializable]
    public enum SimulationJogType
    {
        [System.Runtime.Serialization.EnumMember(Value = "JogTo")]
        JogTo,
        [System.Runtime.Serialization.EnumMember(Value = "JogBy")]
        JogBy
    }
    /// <summary>
    /// None (0) is the default. The remaining members are 1 to 4 in declaration order, and nothing
    /// ties that order to a sequence of events.
    /// </summary>
    public enum StableCriteriaPopUpText
    {
        None,
        MovingWaitingForStable,
        StartingDataCollectionNow,
        DataCollectedWaitingForMove,
        WaitingForMove
    }
    /// <summary>
    /// Ordinals run from NumItems 0 to Cmk 13, with the capability indices in adjacent pairs
    /// (Cp/Cpk 8/9, Pp/Ppk 10/11, Cm/Cmk 12/13). Texts such as "# Items" and "% Out Tol" contain
    /// symbols and spaces, so Enum.Parse cannot read them back.
    /// </summary>
    [Serializable]
    public enum StatisticsType
    {
        [System.Runtime.Serialization.EnumMember(Value = "# Items")]
        NumItems,
        [System.Runtime.Serialization.EnumMember(Value = "% Out Tol")]
        PerOutTol,
        [System.Runtime.Serialization.EnumMember(Value = "% In Tol")]
        PerInTol,
        [System.Runtime.Serialization.EnumMember(Value = "Mean")]
        Mean,
        [System.Runtime.Serialization.EnumMember(Value = "Min")]
        Min,
        [System.Runtime.Serialization.EnumMember(Value = "Max")]
        Max,
        [System.Runtime.Serialization.EnumMember(Value = "Range")]
        Range,
        [System.Runtime.Serialization.EnumMember(Value = "Std Dev")]
        StdDev,
        [System.Runtime.Serialization.EnumMember(Value = "Cp")]
        Cp,
        [System.Runtime.Serialization.EnumMember(Value = "Cpk")]
        Cpk,
        [System.Runtime.Serialization.EnumMember(Value = "Pp")]
        Pp,
        [System.Runtime.Serialization.EnumMember(Value = "Ppk")]
        Ppk,
        [System.Runtime.Serialization.EnumMember(Value = "Cm")]
        Cm,
        [System.Runtime.Serialization.EnumMember(Value = "Cmk")]
        Cmk
    }
    /// <summary>
    /// Successful (0) is the default, so an unset message kind reads as success rather than
    /// Information (2).
    /// </summary>
    public enum StatusBarMessage {
        [System.Runtime.Serialization.EnumMember(Value = "Successful")]
        Successful,
        [System.Runtime.Serialization.EnumMember(Value = "Failed")]
        Failed,
        [System.Runtime.Serialization.EnumMember(Value = "Information")]
        Information
    }
    /// <summary>
    /// Each of the nine *Feature sub-method enums ends with an "Average of" member followed by an
    /// "Offset" member, but their ordinals differ by type (CircleAverage 2, CylinderAverage 4,
    /// LineAverage 3, SlotAverage 1), so compare by member, not by number across types.
    /// </summary>
    public enum SubmethodCircleFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Cylinder Circles")]
        CylinderCircles,
        [System.Runtime.Serialization.EnumMember(Value = "Slot Arcs")]
        SlotArcs,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Circles")]
        CircleAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Circle")]
        OffsetCircle
    }
    /// <summary>
    /// FeaturePlane (0) is the default. Its text, "3D Feature and Plane", differs from its name,
    /// while TwoFeature serializes as its own name.
    /// </summary>
    public enum SubmethodCircleIntersection
    {
        [System.Runtime.Serialization.EnumMember(Value = "3D Feature and Plane")]
        FeaturePlane,
        [System.Runtime.Serialization.EnumMember(Value = "TwoFeature")]
        TwoFeature
    }

    /// <summary>
    /// The sole member, so ProjectPlane (0) is also the default. The same single-member pattern
    /// repeats for cone, cylinder, line, plane and sphere projections, each a distinct type.
    /// </summary>
    public enum SubmethodCircleProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane
    }

    /// <summary>
    /// TwoCircles (0) is the default; OffsetCone is 3.
    /// </summary>
    public enum SubmethodConeFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Two Circles")]
        TwoCircles,
        [System.Runtime.Serialization.EnumMember(Value = "Line & Slope")]
        LineSlope,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Cone")]
        ConeAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Cone")]
        OffsetCone
    }
    public enum SubmethodConeProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane
    }
    /// <summary>
    /// Six members, TwoCircles 0 to OffsetCylinder 5; TwoCircles is 0 here and also in
    /// SubmethodConeFeature and SubmethodSlotFeature, but the three are separate types.
    /// </summary>
    public enum SubmethodCylinderFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Two Circles")]
        TwoCircles,
        [System.Runtime.Serialization.EnumMember(Value = "Point & Axis")]
        PointAxis,
        [System.Runtime.Serialization.EnumMember(Value = "Point & Normal")]
        PointNormal,
        [System.Runtime.Serialization.EnumMember(Value = "Line & Radius")]
        LineRadius,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Cylinder")]
        CylinderAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Cylinder")]
        OffsetCylinder
    }
    public enum SubmethodCylinderProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane
    }
    /// <summary>
    /// TwoPoints (0) is the default; LineAverage is 3 and OffsetLine is 4.
    /// </summary>
    public enum SubmethodLineFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Two Points")]
        TwoPoints,
        [System.Runtime.Serialization.EnumMember(Value = "Feature Axis")]
        FeatureAxis,
        [System.Runtime.Serialization.EnumMember(Value = "Feature Normal")]
        FeatureNormal,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Lines")]
        LineAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Line")]
        OffsetLine
    }

    /// <summary>
    /// Single member, so TwoPlanes (0) is the only value and the default.
    /// </summary>
    public enum SubmethodLineIntersection
    {
        [System.Runtime.Serialization.EnumMember(Value = "2 Planes")]
        TwoPlanes
    }
    public enum SubmethodLineProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane
    }
    /// <summary>
    /// FromFeature (0) is the default. PointAxis and PointNormal are 1 and 2 here but 1 and 2 in
    /// SubmethodCylinderFeature only by coincidence of position, as distinct types.
    /// </summary>
    public enum SubmethodPlaneFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "From 2D Feature")]
        FromFeature,
        [System.Runtime.Serialization.EnumMember(Value = "Point & Axis")]
        PointAxis,
        [System.Runtime.Serialization.EnumMember(Value = "Point & Normal")]
        PointNormal,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Planes")]
        PlaneAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Plane")]
        OffsetPlane
    }
    public enum SubmethodPlaneProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane
    }
    /// <summary>
    /// FeatureCenter (0) is the default; OffsetPoint is 3.
    /// </summary>
    public enum SubmethodPointFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Feature Center")]
        FeatureCenter,
        [System.Runtime.Serialization.EnumMember(Value = "Line End Points")]
        LineEndPoint,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Points")]
        PointAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Point")]
        OffsetPoint,
    }

    /// <summary>
    /// TwoLines (0) is the default; ThreePlanes is 1.
    /// </summary>
    public enum SubmethodPointIntersection
    {
        [System.Runtime.Serialization.EnumMember(Value = "2 Lines")]
        TwoLines,
        [System.Runtime.Serialization.EnumMember(Value = "3 Planes")]
        ThreePlanes
    }
    /// <summary>
    /// Unlike the other projection enums, this one has a second member: ProjectLine at 1 after
    /// ProjectPlane at 0.
    /// </summary>
    public enum SubmethodPointProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane,
        [System.Runtime.Serialization.EnumMember(Value = "Project to Line")]
        ProjectLine
    }
    /// <summary>
    /// ThreePoints (0) is the default; OffsetRectangle is 3.
    /// </summary>
    public enum SubmethodRectangleFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Three Points")]
        ThreePoints,
        [System.Runtime.Serialization.EnumMember(Value = "Line and Point")]
        LinePoint,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Rectangles")]
        RectangleAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Rectangle")]
        OffsetRectangle
    }
    /// <summary>
    /// Only three members, so SlotAverage is 1 and OffsetSlots is 2, and its text "Offset Slots" is
    /// plural where the member name is too.
    /// </summary>
    public enum SubmethodSlotFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Two Circles")]
        TwoCircles,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Slots")]
        SlotAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Slots")]
        OffsetSlots
    }
    /// <summary>
    /// Circle (0) is the default; OffsetSphere is 3.
    /// </summary>
    public enum SubmethodSphereFeature
    {
        [System.Runtime.Serialization.EnumMember(Value = "Circle")]
        Circle,
        [System.Runtime.Serialization.EnumMember(Value = "Point & Radius")]
        PointRadius,
        [System.Runtime.Serialization.EnumMember(Value = "Average of Sphere")]
        SphereAverage,
        [System.Runtime.Serialization.EnumMember(Value = "Offset Sphere")]
        OffsetSphere

    }
    /// <summary>
    /// Single member, so ProjectPlane (0) is the only value and the default.
    /// </summary>
    public enum SubmethodSphereProjection
    {
        [System.Runtime.Serialization.EnumMember(Value = "Project to Plane")]
        ProjectPlane
    }

    #endregion ENUMS
}
