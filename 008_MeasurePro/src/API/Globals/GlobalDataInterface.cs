/*
 * Declares the shared enumerations the API uses for instrument status and type, import and export
 * kinds and formats, numbered protocol error codes, length units, scan and path settings, ribbon
 * identifiers, and event and state signalling. The file holds no logic: other code stores,
 * compares and serializes these values. Many members carry an EnumMember attribute, and
 * data-contract serialization writes its Value text in place of the member name. Members without
 * explicit values are numbered from 0 upward in declaration order, so inserting or reordering them
 * changes the integers stored for them. Enums with explicit values keep their numbers.
 */
using System;
using System.Runtime.Serialization;

namespace API.Globals
{
    /// <summary>
    /// Connected is the first member and so has value 0. A field of this type that was never
    /// assigned reads as InstrumentStatus_Connected, not as NotInitialized.
    /// </summary>
    [Serializable]
    public enum InstrumentConnectionStatus
    {
        InstrumentStatus_Connected,
        InstrumentStatus_NotConnected,
        InstrumentStatus_NotInitialized,
        InstrumentStatus_ConnectionInProgress
    }
    /// <summary>
    /// Serialized data holds the EnumMember text, not the member name: Generated_Path is written as
    /// Generated Paths. Renaming a member leaves stored data readable, but changing its Value text
    /// does not.
    /// </summary>
    [Serializable]
    public enum ImportExportFileKind
    {
        [EnumMember(Value = "Point Clouds")]
        Point_Clouds,
        [EnumMember(Value = "Points")]
        Points,
        [EnumMember(Value = "Generated Paths")]
        Generated_Path,
        [EnumMember(Value = "CAD")]
        CAD,
        [EnumMember(Value = "Features")]
        Features
    }
    /// <summary>
    /// This enum is not marked Serializable, but its EnumMember text still governs data-contract
    /// serialization. Member names give the column order. The last two formats hold the same
    /// columns and differ only in whether intensity comes before or after the colour values.
    /// </summary>
    public enum ImportFileFormat
    {
        [EnumMember(Value = "XYZ")]
        X_Y_Z,
        [EnumMember(Value = "Name XYZ")]
        NAME_X_Y_Z,
        [EnumMember(Value = "XYZ Intensity")]
        X_Y_Z_Intensity,
        [EnumMember(Value = "Name XYZ IJK")]
        NAME_X_Y_Z_Nx_Ny_Nz,
        [EnumMember(Value = "XYZ IJK")]
        X_Y_Z_Nx_Ny_Nz,
        [EnumMember(Value = "XYZ IJK Intensity")]
        X_Y_Z_Nx_Ny_Nz_Intensity,
        [EnumMember(Value = "XYZ RGB")]
        X_Y_Z_R_G_B,
        [EnumMember(Value = "XYZ RGB Intensity")]
        X_Y_Z_R_G_B_Intensity,
        [EnumMember(Value = "XYZ IJK RGB")]
        X_Y_Z_Nx_Ny_Nz_R_G_B,
        [EnumMember(Value = "XYZ IJK RGB Intensity")]
        X_Y_Z_Nx_Ny_Nz_R_G_B_Intensity,
        [EnumMember(Value = "XYZ IJK Intensity RGB")]
        X_Y_Z_Nx_Ny_Nz_Intensity_R_G_B
    }
    /// <summary>
    /// None is the last member, value 4. An unassigned field of this type therefore holds 0, the
    /// first model member, rather than None.
    /// </summary>
    [Serializable]
    public enum LaserTrackerType
    {
        [EnumMember(Value = "RadianPro")]
        RadianPro,
        [EnumMember(Value = "RadianPlus")]
        RadianPlus,
        [EnumMember(Value = "iLT")]
        iLT,
        [EnumMember(Value = "RadianCore2")]
        RadianCore2,
        [EnumMember(Value = "None")]
        None
    }
    /// <summary>
    /// No EnumMember text here, so members are identified by name or by their implicit numbers 0 to
    /// 3 in declaration order.
    /// </summary>
    [Serializable]
    public enum ReaderSource
    {
        Penetrator,
        RenrovexMobileApp,
        RenrovexVRApp,
        RenrovexEembData,
    }
    /// <summary>
    /// None is 0, so an unassigned field reads as None. Several display texts differ from the
    /// names: LinearRail is written as Linear Rail and ComboLTLD as Combo.
    /// </summary>
    [Serializable]
    public enum InstrumentType
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "LADAR")]
        LADAR,
        [EnumMember(Value = "Robot")]
        Robot,
        [EnumMember(Value = "Radian")]
        Radian,
        [EnumMember(Value = "iLT")]
        ILT,
        [EnumMember(Value = "RapidScan")]
        RapidScan,
        [EnumMember(Value = "Radian & LADAR")]
        RadianLADAR,
        [EnumMember(Value = "PLC")]
        PLC,
        [EnumMember(Value = "SPC")]
        SPC,
        [EnumMember(Value = "Linear Rail")]
        LinearRail,
        [EnumMember(Value = "Rotary Table")]
        RotaryTable,
        [EnumMember(Value = "ProGage")]
        ProGage,
        [EnumMember(Value = "I360 Head")]
        I360Head,
        [EnumMember(Value = "iScan")]
        IScan,
        [EnumMember(Value = "LaserTracker")]
        LaserTracker,
        [EnumMember(Value = "Combo")]
        ComboLTLD,
        [EnumMember(Value = "AutoDetect")]
        AutoDetect,
        [EnumMember(Value = "SupportingInstrument")]
        SupportingInstrument
    }
    /// <summary>
    /// Every member has an explicit number, so file order does not matter and an integer code can
    /// be cast straight to a member. An unlisted code such as 9 still casts but names no member.
    /// Codes fall into the bands 0–8, 500–515, 1000–1013, 1500–1507, 2000–2002 and 2500–2506.
    /// </summary>
    public enum IppErrorCodes
    {
        [EnumMember(Value = "Buffer full")]
        Buffer_full = 0,
        [EnumMember(Value = "Illegal tag")]
        Illegal_tag = 1,
        [EnumMember(Value = " No space at pos. 6")]
        No_space_at_pos_six = 2,
        /// <summary>
        /// Codes 3, 4 and 5 share the text Reserved, so only their numbers tell them apart.
        /// </summary>
        [EnumMember(Value = "Reserved")]
        Reserved_0003 = 3,
        [EnumMember(Value = "Reserved")]
        Reserved_0004 = 4,
        [EnumMember(Value = "Reserved")]
        Reserved_0005 = 5,
        [EnumMember(Value = "Transaction aborted (Use ClearAllErrors To Continue)")]
        Transaction_aborted = 6,
        [EnumMember(Value = " Illegal character")]
        Illegal_character = 7,
        [EnumMember(Value = "Protocol error")]
        Protocol_error = 8,
        [EnumMember(Value = "Emergency stop")]
        Emergency_stop = 500,
        [EnumMember(Value = "Unsupported command")]
        Unsupported_command = 501,
        [EnumMember(Value = "Incorrect arguments")]
        Incorrect_arguments = 502,
        [EnumMember(Value = "Controller communications failure")]
        Controller_communications_failure = 503,
        [EnumMember(Value = "Argument out of range")]
        Argument_out_of_range = 504,
        [EnumMember(Value = " Argument not recognized")]
        Argument_not_recognized = 505,
        [EnumMember(Value = " Argument not supported")]
        Argument_not_supported = 506,
        [EnumMember(Value = "Illegal command")]
        Illegal_command = 507,
        [EnumMember(Value = "Bad context")]
        Bad_context = 508,
        [EnumMember(Value = "Bad argument")]
        Bad_argument = 509,
        [EnumMember(Value = "Bad property")]
        Bad_property = 510,
        [EnumMember(Value = "Error processing method")]
        Error_processing_method = 511,
        [EnumMember(Value = "No daemons are active")]
        No_daemons_are_active = 512,
        [EnumMember(Value = "Daemon does not exist")]
        Daemon_does_not_exist = 513,
        [EnumMember(Value = "Use ClearAllErrors to continue")]
        Use_ClearAllErrors_to_continue = 514,
        [EnumMember(Value = "Daemon already exists")]
        Daemon_already_exists = 515,
        /// <summary>
        /// A new band starts here, so values 516 to 999 name no member.
        /// </summary>
        [EnumMember(Value = "Machine in error state")]
        Machine_in_error_state = 1000,
        [EnumMember(Value = "Illegal touch")]
        Illegal_touch = 1001,
        [EnumMember(Value = "Axis does not exist")]
        Axis_does_not_exist = 1002,
        [EnumMember(Value = "No touch")]
        No_touch = 1003,
        [EnumMember(Value = "Number of angles not supported on current device")]
        Number_of_angles_not_supported_on_current_device = 1004,
        [EnumMember(Value = " Error during home")]
        Error_during_home = 1005,
        [EnumMember(Value = "Surface not found")]
        Surface_not_found = 1006,
        [EnumMember(Value = "Theta out of range")]
        Theta_out_of_range = 1007,
        [EnumMember(Value = "Target position out of machine volume")]
        Target_position_out_of_machine_volume = 1008,
        [EnumMember(Value = "Air pressure out of range")]
        Air_pressure_out_of_range = 1009,
        [EnumMember(Value = "Vector has no norm")]
        Vector_has_no_norm = 1010,
        [EnumMember(Value = "Unable to move")]
        Unable_to_move = 1011,
        [EnumMember(Value = "Bad lock combinations")]
        Bad_lock_combinations = 1012,
        [EnumMember(Value = "Coordinate system not found")]
        Coordinate_system_not_found = 1013,
        [EnumMember(Value = "Failed to re-seat head")]
        Failed_to_re_seat_head = 1500,
        [EnumMember(Value = " Probe not armed")]
        Probe_not_armed = 1501,
        [EnumMember(Value = " Tool not found")]
        Tool_not_found = 1502,
        [EnumMember(Value = "Tool not defined")]
        Tool_not_defined = 1503,
        [EnumMember(Value = "ollection not found")]
        Collection_not_found = 1504,
        [EnumMember(Value = "Tool not alignable")]
        Tool_not_alignable = 1505,
        [EnumMember(Value = "Tool property not applicable")]
        Tool_property_not_applicable = 1506,
        [EnumMember(Value = "Tool not alignable to given orientation")]
        Tool_not_alignable_to_given_orientation = 1507,
        [EnumMember(Value = "Tool not calibrated")]
        Tool_not_calibrated = 2000,
        [EnumMember(Value = "Head error excessive force")]
        Head_error_excessive_force = 2001,
        [EnumMember(Value = "Type of probe does not allow this operation")]
        Type_of_probe_does_not_allow_this_operation = 2002,
        [EnumMember(Value = "Machine limit encountered [Move Out Of Limits]")]
        Machine_limit_encountered_Move_Out_Of_Limits = 2500,
        [EnumMember(Value = "Axis not active")]
        Axis_not_active = 2501,
        [EnumMember(Value = "Axis position error")]
        Axis_position_error = 2502,
        [EnumMember(Value = "Scale read head failure")]
        Scale_read_head_failure = 2503,
        [EnumMember(Value = "Collision")]
        Collision = 2504,
        [EnumMember(Value = "Specified angle out of range")]
        Specified_angle_out_of_range = 2505,
        [EnumMember(Value = "Part not aligned")]
        Part_not_aligned = 2506
    }
    /// <summary>
    /// Values run 0 to 8 in declaration order, with LengthUnit_MM as 0 and so the default. Adding a
    /// unit anywhere but the end renumbers every unit after it.
    /// </summary>
    [Serializable]
    public enum LengthUnitType
    {
        [EnumMember(Value = "mm")]
        LengthUnit_MM,        // mm
        [EnumMember(Value = "inch")]
        LengthUnit_Inch,      // inch
        [EnumMember(Value = "Centimeter")]
        LengthUnit_Centimeter,      // centimeter
        [EnumMember(Value = "Pica")]
        LengthUnit_Pica,      // pica
        [EnumMember(Value = "Foot")]
        LengthUnit_Foot,      // foot
        [EnumMember(Value = "Yard")]
        LengthUnit_Yard,      // yard
        [EnumMember(Value = "Meter")]
        LengthUnit_Meter,      // meter
        [EnumMember(Value = "Kilometer")]
        LengthUnit_Kilometer,      // kilometer
        [EnumMember(Value = "Mile")]
        LengthUnit_Mile      // mile
    }
    /// <summary>
    /// None is 0 and the default; X, Y, Z and R are 1 to 4.
    /// </summary>
    [Serializable]
    public enum LinearRailAxes
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "X")]
        X,
        [EnumMember(Value = "Y")]
        Y,
        [EnumMember(Value = "Z")]
        Z,
        [EnumMember(Value = "R")]
        R
    }
    /// <summary>
    /// Linear_Rail is 0 and therefore the default.
    /// </summary>
    [Serializable]
    public enum LinearRailOrRotaryTable
    {
        [EnumMember(Value = "Linear Rail")]
        Linear_Rail,
        [EnumMember(Value = "Rotary Table")]
        Rotary_Table,
    }
    /// <summary>
    /// GlobalMode is 0 and the default.
    /// </summary>
    public enum ScanMode
    {
        GlobalMode,
        LocalMode
    }

    public enum BuildVolume
    {
        Standard,
        Large
    }
    /// <summary>
    /// NONE is 0 and the default. Several serialized texts differ from the names: GENERATED_PATH is
    /// written as Path and RELATIONSHIPS as Relationship.
    /// </summary>
    [Serializable]
    public enum MPDataType
    {
        [EnumMember(Value = "None")]
        NONE,
        [EnumMember(Value = "PointCloud")]
        POINT_CLOUD,
        [EnumMember(Value = "Features")]
        FEATURES,
        [EnumMember(Value = "PointFeatures")]
        POINT_FEATURES,
        [EnumMember(Value = "Path")]
        GENERATED_PATH,
        [EnumMember(Value = "Relationship")]
        RELATIONSHIPS,
        [EnumMember(Value = "Instruments")]
        INSTRUMENTS,
        [EnumMember(Value = "CAD")]
        CAD,
        [EnumMember(Value = "Report")]
        Report,
        [EnumMember(Value = "DevicePosition")]
        DevicePosition,
        [EnumMember(Value = "MeshData")]
        MeshData
    }

    /// <summary>
    /// NONE is 0, so a new ScanState means no scan; the other states follow as 1 to 4.
    /// </summary>
    public enum ScanState
    {
        NONE,
        PathScan,
        PointScan,
        InitializeScan,
        ToolBallScan,
    }

    /// <summary>
    /// Connected is the first member and thus value 0, so an unassigned status reads as Connected.
    /// </summary>
    public enum TCPClientStatus
    {
        Connected,
        NotConnected,
        CONNECT_IN_PROGRESS,
        CHECK_IF_NTP
    }

    /// <summary>
    /// Each EnumMember text is a culture name in language-region form, and that text is what
    /// serialized settings hold. EnglishUSA is 0 and the default.
    /// </summary>
    [Serializable]
    public enum MPLanguage
    {
        [EnumMember(Value = "en-US")]
        EnglishUSA,
        [EnumMember(Value = "zh-CN")]
        ChineseSimplified,
        [EnumMember(Value = "zh-TW")]
        ChineseTaiwan,
        [EnumMember(Value = "fr-FR")]
        French,
        [EnumMember(Value = "de-De")]
        German,
        [EnumMember(Value = "ko-KR")]
        Korean,
        [EnumMember(Value = "pt-BR")]
        PortugeseBrazil
    }

    /// <summary>
    /// MovePositive is 0 and the default direction.
    /// </summary>
    public enum MoveDirection
    {
        MovePositive,
        MoveNegative
    }

    /// <summary>
    /// MoveJoints is 0 and the default.
    /// </summary>
    public enum MoveType
    {
        MoveJoints,
        MoveLinear
    }

    /// <summary>
    /// Each value is one less than the joint number: J1 is 0 and J6 is 5, so J4 casts to and from
    /// 3.
    /// </summary>
    public enum JointsIdentifier
    {
        J1,
        J2,
        J3,
        J4,
        J5,
        J6
    }

    /// <summary>
    /// Stopped is 0, so an unassigned mode reads as Stopped.
    /// </summary>
    public enum ZALRELIN_JOGGING_MODE
    {
        Stopped,
        Paused,
        Running,
    }




    /// <summary>
    /// Each EnumMember text equals its member name, so serialized text matches ToString. Members
    /// shared with LTRibbonTabNames carry different numbers: RibbonButtonStartStopScan is 2 here
    /// and 6 there. Convert between the two enums by name, not by casting the integer.
    /// </summary>
    [Serializable]
    public enum LDRibbonTabNames
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "RibbonButtonConnect")]
        RibbonButtonConnect,        // Connect
        [EnumMember(Value = "RibbonButtonStartStopScan")]
        RibbonButtonStartStopScan,  // Path Scan (On/Off)
        [EnumMember(Value = "RibbonButtonIdleServoMode")]
        RibbonButtonIdleServoMode,  // Idle Mode
        [EnumMember(Value = "RibbonButtoni360Cali")]
        RibbonButtoni360Cali,       // 360i Calibration
        [EnumMember(Value = "RibbonToggleButtonInternalDebugStartStopDump")]
        RibbonToggleButtonInternalDebugStartStopDump,   // Dump Auto Repeat Scans (Start/Stop)
        [EnumMember(Value = "RibbonButtonInternalDebugDumpRejectionAnalysis")]
        RibbonButtonInternalDebugDumpRejectionAnalysis,    // Auto Repeat Scan Rejeciton Analysis
    }
    /// <summary>
    /// Values run 0 to 19 in declaration order, so RibbonButtonItotesting is 19. As in the other
    /// ribbon enums, the EnumMember text repeats the member name.
    /// </summary>
    [Serializable]
    public enum LTRibbonTabNames
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "RibbonButtonConnect")]
        RibbonButtonConnect,    // Connect
        [EnumMember(Value = "RibbonButtonRProConnect")]
        RibbonButtonRProConnect,    // Radian Pro Connect button
        [EnumMember(Value = "RibbonButtonRPlusConnect")]
        RibbonButtonRPlusConnect,   // Radian Plus Connect button
        [EnumMember(Value = "RibbonButtonILTConnect")]
        RibbonButtonILTConnect,   // iLT Connect button
        [EnumMember(Value = "RibbonToggleButtonLTCameraSearch")]
        RibbonToggleButtonLTCameraSearch,   // Camera Search
        [EnumMember(Value = "RibbonButtonStartStopScan")]
        RibbonButtonStartStopScan,  // Path Scan (On/Off)
        [EnumMember(Value = "RibbonButtonIdleServoMode")]
        RibbonButtonIdleServoMode,  // Idle Mode
        [EnumMember(Value = "RibbonButtoni360Cali")]
        RibbonButtoni360Cali,       // 360i Calibration
        [EnumMember(Value = "RibbonToggleButtonLTSMRStablePoint")]
        RibbonToggleButtonLTSMRStablePoint, // Stable Point Dection
        [EnumMember(Value = "RibbonSplitButtonLTSMRProbing")]
        RibbonSplitButtonLTSMRProbing,      // Auto Probing
        [EnumMember(Value = "RibbonButtonLTSMRTemporalProbing")]
        RibbonButtonLTSMRTemporalProbing,  // Temporal Probing
        [EnumMember(Value = "RibbonButtonLTSMRSpatialProbing")]
        RibbonButtonLTSMRSpatialProbing,         // Spatial Probing
        [EnumMember(Value = "RibbonButtonLTStopProbing")]
        RibbonButtonLTStopProbing,          // Stop Probing
        [EnumMember(Value = "RibbonToggleButtonLTSTSDynaCollection")]
        RibbonToggleButtonLTSTSDynaCollection,  // Dyna Collection
        [EnumMember(Value = "RibbonToggleButtonLTContiProbing")]
        RibbonToggleButtonLTContiProbing,   // Continuous Probing
        [EnumMember(Value = "RibbonToggleButtonLTProbeScanning")]
        RibbonToggleButtonLTProbeScanning,  // Probe Scanning
        [EnumMember(Value = "RibbonToggleButtonLTTTLMeasurement")]
        RibbonToggleButtonLTTTLMeasurement, // TTL Scanning
        [EnumMember(Value = "RibbonToggleButtonLTStartStopIScan3D")]
        RibbonToggleButtonLTStartStopIScan3D, // IScan
        [EnumMember(Value = "RibbonButtonItotesting")]
        RibbonButtonItotesting
    }
    /// <summary>
    /// Group values run 0 to 5, with None as 0.
    /// </summary>
    [Serializable]
    public enum LTRibbonTabGroupNames
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "RibbonGroupBasic")]
        RibbonGroupBasic,           // Basic Group
        [EnumMember(Value = "RibbonGroupSMR")]
        RibbonGroupSMR,             // SMR Group
        [EnumMember(Value = "RibbonGroupSTS")]
        RibbonGroupSTS,             // STS Group
        [EnumMember(Value = "RibbonGroupProbe")]
        RibbonGroupProbe,           // Probe Group
        [EnumMember(Value = "RibbonGroupIscan3D")]
        RibbonGroupIscan3D
    }
    /// <summary>
    /// Numbering starts at 1, so default(LTStablePointStatus), value 0, matches no named status.
    /// </summary>
    public enum LTStablePointStatus
    {
        Initialization = 1,
        Wait = 2,
        WaitForStable = 3,
        CollectDataTrigger = 4,
        CollectData = 5,
        WaitForMove = 6
    }
    /// <summary>
    /// MarkPoint is 0 and the default.
    /// </summary>
    public enum IScanLiteScanMode
    {
        [EnumMember(Value = "Mark Point")]
        MarkPoint = 0,
        [EnumMember(Value = "Laser Point")]
        LaserPoint = 1,
    }
    /// <summary>
    /// Sizes are numbered 0 to 2 in ascending order, not by millimetres, so Marker12mm is 2.
    /// </summary>
    public enum IScanLiteMarkerSize
    {
        [EnumMember(Value = "3mm Marker")]
        Marker3mm = 0,
        [EnumMember(Value = "6mm Marker")]
        Marker6mm = 1,
        [EnumMember(Value = "12mm Marker")]
        Marker12mm = 2,
    }
    /// <summary>
    /// The values are 1, 2 and 8 rather than a dense range, so the default 0 and the integers 3 to
    /// 7 name no member. Enum.IsDefined reports whether a cast integer is one of the three.
    /// </summary>
    public enum IScanLiteLaserType
    {
        [EnumMember(Value = "Multi Parallel")]
        MultiParallel = 1,
        [EnumMember(Value = "Multi Crossed")]
        MultiCrossed = 2,
        [EnumMember(Value = "Single")]
        Single = 8
    }
    /// <summary>
    /// None is last, value 3, so an unassigned modifier reads as RFS, not None.
    /// </summary>
    [Serializable]
    public enum MaterialConditionModifier
    {
        RFS,
        LMC,
        MMC,
        None
    }

    /// <summary>
    /// None is 3 and Hide_Ball_Bar is 4, so an unassigned value is 0, LRPathType_Rectangle.
    /// </summary>
    [Serializable]
    public enum LRPathType
    {
        LRPathType_Rectangle,
        LRPathType_Circle,
        LRPathType_Sphere,
        None,
        Hide_Ball_Bar
    }

    /// <summary>
    /// The values are 0, 1, 2 and 4, and this is not a Flags enum. NominalAndMeasured is its own
    /// value 4, whereas Nominal | Measured gives 3, which names no member, so compare against
    /// NominalAndMeasured directly.
    /// </summary>
    public enum NewProjectDataRetentionEnum
    {
        None = 0,
        Nominal = 1,
        Measured = 2,
        NominalAndMeasured = 4,
    }

    /// <summary>
    /// None is 0 and the path kinds run 1 to 11, so Island is 11.
    /// </summary>
    public enum PathType
    {
        None,
        PointToPoint,
        Line,
        Profile,
        Zigzag,
        Hatching,
        Circle,
        Segment,
        SpiralIn,
        SpiralOut,
        Points,
        Island,
    }

    /// <summary>
    /// Manual is 0 and the default shape; SketchPlane is 10.
    /// </summary>
    public enum PathShape
    {
        Manual,
        Box,
        Cylinder,
        Cone,
        Sphere,
        Plane,
        Circle,
        Triangle,
        Parallelogram,
        Trapezoid,
        SketchPlane
    }

    /// <summary>
    /// Left is 0 and the default.
    /// </summary>
    public enum DynamicDataPath
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// States number 0 to 5 in the order listed, with IDLE as the default, and ordering comparisons
    /// between states follow this order.
    /// </summary>
    public enum SPC_PROGRAM_STATE
    {
        IDLE,
        WAITING_FOR_START,
        RUNNING,
        PAUSED,
        STOPING,
        STOPED,
    }

    /// <summary>
    /// This is a different type from the ushort-backed DataSyncState below despite the similar
    /// name. Free is 0 and the default.
    /// </summary>
    public enum DataSyncStates
    {
        Free,
        Waiting,
        Aborted,
    }

    /// <summary>
    /// Backed by ushort with explicit values 0 to 3, so each member fits in two bytes and keeps its
    /// number if members are reordered.
    /// </summary>
    public enum PathGenerationParameterSource : ushort
    {
        None = 0,
        CAD = 1,
        PointCloud = 2,
        ManualInput = 3,
    }

    /// <summary>
    /// Also ushort-backed with fixed values; None is 0, so an unset origin reads as None.
    /// </summary>
    public enum ParameterOrigin : ushort
    {
        None = 0,
        MeasPlan = 1,
        System = 2,
        User = 3,
    }

    /// <summary>
    /// Backed by ushort. NotApplicable is 0, so an unassigned event reads as NotApplicable.
    /// </summary>
    [Serializable]
    public enum LDUpdateEvent : ushort
    {
        NotApplicable = 0,
        Connection = 1,
        PathScanStarted = 2,
        PathScanCompleted = 3,
        ToolBallScanStarted = 4,
        ToolBallScanCompleted = 5,
        PathGenerated = 6,
        GetPoint = 7,
        BatchGetPointMeasurementCompleted = 8,
        /// <summary>
        /// This member has no explicit value, so it is 9, one more than
        /// BatchGetPointMeasurementCompleted.
        /// </summary>
        StaringStoringPoints
    }
    /// <summary>
    /// Backed by ushort with explicit values 0 to 11. The serialized name is the EnumMember text,
    /// so ContructFrame is written as Construct Frame.
    /// </summary>
    public enum MPOperationMode : ushort
    {
        // General idle mode when nothign is activate
        [EnumMember(Value = "None")]
        None = 0,

        // Align 321 Pick:
        [EnumMember(Value = "Align 3-2-1")]
        Align321Pick = 1,

        /// <summary>
        /// Value 2, serialized as Plane Line Point.
        /// </summary>
        [EnumMember(Value = "Plane Line Point")]
        AlignPlaneLinePointPick = 2,

        // CAD Inspection/Path Planning
        [EnumMember(Value = "CAD Inspection")]
        CADInspection = 3,

        [EnumMember(Value = "Pick From CAD")]
        PickFromCAD = 4,

        // Generate Contour From CAD
        [EnumMember(Value = "Contour From CAD")]
        GenerateContourFromCAD = 5,

        // Pointcloud Metric
        [EnumMember(Value = "Pointcloud Details")]
        PointCloudDetails = 6,

        // Construct Frame
        [EnumMember(Value = "Construct Frame")]
        ContructFrame = 7,

        /// <summary>
        /// Value 8, serialized as Probing Feature.
        /// </summary>
        [EnumMember(Value = "Probing Feature")]
        ProbingFeature = 8,

        [EnumMember(Value = "Best Fit")]
        BestFit = 9,

        // Move CAD
        [EnumMember(Value = "Move CAD")]
        Movecad = 10,

        // Construct Feature from Radian Select Point, which will be used for CAD Align
        [EnumMember(Value = "Construct Feature")]
        ConstructFeature = 11,
    }

    /// <summary>
    /// EVENT_START is 0, EVENT_CONTINUE 1 and EVENT_STOP 2, following the start, continue, stop
    /// sequence.
    /// </summary>
    public enum ProbeEventStates
    {
        EVENT_START,
        EVENT_CONTINUE,
        EVENT_STOP
    }

    // This Event Delegate is used for the basic data capturing unit, Point is the unit.
    public enum DataTransferEvent : ushort
    {
        /// <summary>
        /// NEW_POINT is 0, NEW_POINT_OUT_OF_ORDER 1 and ALL_DATA_TRANSFER_COMPLETED 2, all stored
        /// as ushort.
        /// </summary>
        NEW_POINT,
        NEW_POINT_OUT_OF_ORDER,
        ALL_DATA_TRANSFER_COMPLETED,
    };

    /// <summary>
    /// Packet events number 0 to 2 in start, continue, close order and are backed by ushort.
    /// </summary>
    public enum DataPacketEvent : ushort
    {
        DATAPACKET_START,
        DATAPACKET_CONTINUE,
        DATAPACKET_CLOSE,
    }

    /// <summary>
    /// Backed by ushort with values 0 to 3 in declaration order; TRIGGER_RECEIVED is the default.
    /// </summary>
    public enum DataSyncState : ushort
    {
        TRIGGER_RECEIVED,
        DATASYNC_RECEIVED,
        READING_GETPOINT_EVENT_DATA,
        READING_IMAGE_DATA,
    }
    /// <summary>
    /// OperationIdle is 0 and the default.
    /// </summary>
    public enum RapidScanCurrentModeTypes
    {
        OperationIdle,
        OperationCAD
    }

    /// <summary>
    /// Same members and numbers (0 to 4) as DownloadTCPServerState, but the two are distinct types,
    /// so moving a value between them needs an explicit cast. Both default to NONE.
    /// </summary>
    public enum DKTCPServerState
    {
        NONE,
        LISTENING,
        RESET,
        CANCELLED,
        EXCEPTION
    }

    public enum DownloadTCPServerState
    {
        NONE,
        LISTENING,
        RESET,
        CANCELLED,
        EXCEPTION
    }
    /// <summary>
    /// ToolBall is the only member, value 0, so every unassigned field of this type is ToolBall.
    /// </summary>
    [Serializable]
    public enum MPCADLibraryModelType
    {
        [EnumMember(Value = "ToolBall")]
        ToolBall,
    }
}
