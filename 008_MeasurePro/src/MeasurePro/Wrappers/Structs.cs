/*
 * Declares the managed counterparts of native structures, enums and callback signatures used to
 * pass geometry and instrument data to and from unmanaged libraries. C# structs use sequential
 * layout by default, so the order and types of the fields fix the native offsets, and reordering
 * or retyping a field shifts every later one. Fixed-size arrays and strings are marked ByValArray
 * or ByValTStr with a SizeConst, which the marshaller copies inline, so a managed array's length
 * has to match SizeConst when the struct goes to native code. Scanner and probe events arrive
 * through delegates, and several payload structs carry a count next to a raw pointer that the
 * receiver reads itself.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Policy;
using System.Threading.Tasks;

using UnmanagedType = System.Runtime.InteropServices.UnmanagedType;

namespace MeasurePro.Wrappers
{
    [Serializable]
    public struct ARMPOINTS
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public double[] IJK;
        /// <summary>
        /// 2048 POINT3F entries of 12 bytes each are copied inline, which is 24576 bytes per struct
        /// however many points are actually used.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048, ArraySubType = UnmanagedType.Struct)]
        public POINT3F[] Lines;

        public Int32 PointNums;
    }
    /// <summary>
    /// The list arrives by value, but m_pLaserPoints is raw native memory, so the handler has to
    /// read m_Count tagLaserPoint records from it. Any delegate instance handed to native code has
    /// to stay referenced for as long as callbacks can arrive, or the garbage collector may reclaim
    /// it.
    /// </summary>
    public delegate void AddLaserPoint_Func(tagLaserPointsList list);

    public struct AssembleFilePath
    {
        /// <summary>
        /// Inline buffer of 255 characters including the terminator, so a longer string is
        /// truncated when the struct is marshalled to native code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string path;
        public int size;
    }

    /// <summary>
    /// None is 0 and the other six members are the orderings of the three axes. Each EnumMember
    /// text equals the member name.
    /// </summary>
    public enum AxisForAlignment
    {
        [EnumMember(Value = "None")]
        None,
        [EnumMember(Value = "XYZ")]
        XYZ,
        [EnumMember(Value = "XZY")]
        XZY,
        [EnumMember(Value = "YXZ")]
        YXZ,
        [EnumMember(Value = "YZX")]
        YZX,
        [EnumMember(Value = "ZXY")]
        ZXY,
        [EnumMember(Value = "ZYX")]
        ZYX
    }

    /// <summary>
    /// Holds a feature of any kind: type names the kind, and the fields are the union of those in
    /// the single-kind structs below, so any one kind leaves some of them unused.
    /// </summary>
    public struct BaseFeature
    {
        public Point3 center;
        public Point3 center1;
        public Point3 center2;
        public Vector3 normal;
        public Vector3 axis;
        public double length;
        public double width;
        public double radius;
        /// <summary>
        /// FeatureType.None is 0, so a default BaseFeature reports no feature kind.
        /// </summary>
        public FeatureType type;
    }

    [Serializable]
    public struct CADTessalationPoint
    {
        public double x_;
        public double y_;
        public double z_;
    }

    public struct Circle
    {
        public Point3 center;
        public Vector3 normal;
        public double diameter;
    }

    public struct Cone
    {
        public Point3 apex;
        public Vector3 axis;
        public double height;
        public double distance_to_apex;
        public double apex_angle;
    }

    public struct Cone2Centers
    {
        public Point3 center1;
        public Point3 center2;
        public Vector3 normal;
        public double diameter1;
        public double diameter2;
    }

    public struct Cylinder
    {
        public Point3 center;
        public Vector3 axis;
        public double diameter;
        public double height;
    }

    public struct Cylinder2Centers
    {
        public Point3 center1;
        public Point3 center2;
        public Vector3 normal;
        public double diameter;
    }

    /// <summary>
    /// X to Rz are separate bits that can be OR-ed together, for example X|Y|Z = 0x07. All is 0, so
    /// (value &amp; DoF.All) is always 0 and All has to be tested with ==. Without a [Flags]
    /// attribute, ToString on a combination such as 0x07 prints the number rather than member
    /// names.
    /// </summary>
    public enum DoF
    {
        All = 0x00,
        X = 0x01,
        Y = 0x02,
        Z = 0x04,
        Rx = 0x08,
        Ry = 0x10,
        Rz = 0x20
    }

    /// <summary>
    /// Every field is a 4-byte float, unlike the double-based geometry structs, so values copied
    /// between the two lose precision.
    /// </summary>
    public struct FeatureDetails
    {
        public float centerX;
        public float centerY;
        public float centerZ;
        public float diameter;
        public float height;
        public float width;
        public float rms;
        public float directX;
        public float directY;
        public float directZ;
        public float maxDeviation;
    }

    public struct FeatureStatistics
    {
        public double rmsError;
        public double maxDeviation;
        public double minDeviation;
    }

    public enum FeatureType {
        None,
        Circle,
        Cone,
        Cylinder,
        Edge,
        Line,
        Point,
        Plane,
        Sphere,
        Slot,
        Rectangle
    }

    public struct FittingSettings
    {
        public bool extract_local_plane;
        public double max_search;
        public double min_search;
        public double edge_search_radius;
        public double depth_search_radius;
        public bool use_filters;
        public double depth_offset;
        public bool give_plane_points;
    }

    public struct Line
    {
        public Point3 center;
        public Vector3 axis;
        public double length;
    }

    /// <summary>
    /// Three floats, 12 bytes, with no padding.
    /// </summary>
    public struct POINT3F
    {
        public float x;
        public float y;
        public float z;
    }


    /// <summary>
    /// Values run from 0 to 7. The note on ProbeHandleCallBack says these arrive as eventCode, and
    /// so do PROGAGE_EVENT_CODE values 0 to 6, so the integer alone does not show which enum
    /// applies.
    /// </summary>
    public enum PROGAGE_ERROR_CODE
    {
        if_NORMAL = 0,          // 正常 
        if_SOFT_ERR = 1,        // 软件错误 
        if_PARAMETER_ERR = 2,   // 参数错误 
        if_SEXMACHINE_ERR = 3,  // 6轴设备出错 
        if_UNCNT = 4,           // 探针连接状态  
        if_CNT_FAIL = 5,        // 探针连接失败 
        if_GUI_DOMODAL = 6,     // 弹出模态窗口 
        if_THREAD_CREAT_ERR = 7,// 线程创建失败 
    };

    public enum PROGAGE_EVENT_CODE
    {
        CLICK = 0,      // 单击事件
        HOLD = 1,       // 长按
        SURE = 2,       // 确定
        REMOVE = 3,     // 删除点
        SHOW = 4,       // 显示事件
        PROBEUPDATE = 5,// 探针状态 
        ID = 6,         // 通知ID事件
    };

    public struct Plane
    {
        public Point3 center;
        public Vector3 normal;
        /// <summary>
        /// Only the first verticeSize entries are meaningful. The native calls never read it; one
        /// inline slot lets Mono marshal the struct (it cannot marshal a Point3[] field by pointer).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public Point3[] vertices;
        public int verticeSize;
        public double xMax;
        public double xMin;
        public double yMax;
        public double yMin;
        public double zMax;
        public double zMin;
    }

    // 探针按钮事件及探针ID回调
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void ProbeHandleCallBack(
        //  事件类型  正常为 PROGAGE_ERROR_CODE 枚举   探针状态为  PROGAGE_EVENT_CODE 枚举
        [MarshalAs(UnmanagedType.I4)] int eventCode,
        //采点的点位信息 单位"毫米（mm）"
        POINT_DATA point,
        // 通知ID事件
        string ID,
        //探针直径
        IntPtr probeDiameter);

    public struct ProjectedPoint
    {
        public double X;
        public double Y;
        public double Z;
        public double Distance;
        public int FaceInd;
    }


    [Serializable]
    public struct Rectangle
    {
        /// <summary>
        /// Four inline vertices, so the array must have exactly four entries when the struct is
        /// marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Point3[] vertices;
        public Point3 center;
        public Vector3 axis;
        public Vector3 normal;
        public double length_;
        public double width_;
    }

    // 扫描仪删除点
    public delegate void RemoveLaserPoint_Func(tagRemoveList list);
    // scanner刷新帧数据
    public delegate void ScanFrameData_Func(tagFrameData frame);
    /// <summary>
    /// This delegate receives a whole ARMPOINTS by value, so each call copies its 2048-point block.
    /// Unlike ProbeHandleCallBack, the scanner delegates carry no UnmanagedFunctionPointer
    /// attribute, so when marshalled they use the platform default calling convention (StdCall on
    /// 32-bit Windows) instead of Cdecl.
    /// </summary>
    public delegate void ScannerHandleCallBack(ARMPOINTS point);
    public delegate void ScannerSignal_Func(emScannerSignal signal, IntPtr param);
    public delegate void ScannerState_Func(emScannerState state, IntPtr param);

    public struct Slot
    {
        public Point3 center1;
        public Point3 center2;
        public Vector3 normal;
        public double length;
        public double width;
        public Vector3 axis;
    }

    public struct Sphere
    {
        public Point3 center;
        public double diameter;
    }


    // 设备类型
    public enum emDeviceType
    {
        /// <summary>
        /// None is -1, so default(emDeviceType) is DeviceType_Tracker (0), not DeviceType_None.
        /// </summary>
        DeviceType_None = -1,
        DeviceType_Tracker = 0,
        DeviceType_Scanner = 1
    }

    // 日志等级
    public enum emLogLevel
    {
        LogLevel_Trace = 0,     ///< Trace级别日志
        LogLevel_Debug,         ///< Debug级别日志
        LogLevel_Info,          ///< Info级别日志
        LogLevel_Warn,          ///< Warn级别日志
        LogLevel_Error,         ///< Error级别日志
        LogLevel_Critical,      ///< Critical级别日志
        LogLevel_Off            ///< 不输出日志
    }
    // 扫描仪按钮动作类型
    public enum emScannerButtonAction
    {
        /// <summary>
        /// For the same reason, default(emScannerButtonAction) is ScannerButtonAction_Click, not
        /// ScannerButtonAction_None.
        /// </summary>
        ScannerButtonAction_None = -1,
        ScannerButtonAction_Click = 0,
        ScannerButtonAction_Double,
        ScannerButtonAction_LongPress
    }

    // 扫描仪按钮事件类型
    public enum emScannerButtonId
    {
        ScannerButton_Plus = 0,
        ScannerButton_Minus,
        ScannerButton_Menu,
        ScannerButton_Switch
    }

    // 扫描激光类型
    public enum emScannerLaserType
    {
        /// <summary>
        /// The values are single bits 1, 2, 4 and 8, so several laser types can be combined in one
        /// value, while 0 matches no member.
        /// </summary>
        Parallel = 1,
        Cross = 2,
        Infrared = 4,
        Single = 8
    }

    // 扫描仪与物体的距离状态
    public enum emScannerObjectDistance
    {
        ScannerObjectDistance_VeryFar = 0,
        ScannerObjectDistance_Far,
        ScannerObjectDistance_Best,
        ScannerObjectDistance_Near,
        ScannerObjectDistance_VeryNear,
        ScannerObjectDistance_Invisible  
    }

    // 信号种类
    public enum emScannerSignal
    {
        ScannerSignal_None = -1,            
        ScannerSignal_ButtonTrigger = 0,    //扫描仪按钮状态
        ScannerSignal_ObjectDistance,       //扫描仪与物体的距离状态
        ScannerSignal_CompleteTemporarySplicing,    //临时拼接完成
        /// <summary>
        /// The explicit 0x4 skips 3, so the members after it are numbered 5, 6 and 7:
        /// EnterThermalBalance is 5, LeaveThermalBalance is 6 and DeviceTemperature is 7.
        /// </summary>
        ScannerSignal_TrackingScannerFailed = 0x4,  //追踪扫描仪失败
        ScannerSignal_EnterThermalBalance,      //进入热平衡
        ScannerSignal_LeaveThermalBalance,      //退出热平衡
        ScannerSignal_DeviceTemperature //扫描仪温度
    }

    // 扫描设备状态
    public enum emScannerState
    {
        /// <summary>
        /// There are two "none" states: None is -1 and ScannerState_None is 0, so a default value
        /// is ScannerState_None, the not-connected state.
        /// </summary>
        None = -1,
        ScannerState_None = 0,              // 未连接
        ScannerState_Online,                // 在线
        ScannerState_Initializing,          // 正在初始化
        ScannerState_Offline,               // 离线
        ScannerState_InsufficientBandwidth, // 带宽不足
        ScannerState_ConfigFileError        // 配置文件错误
    }

    // 扫描对象
    public enum emScanningObject
    {
        ScanningObject_MarkPoint = 0,
        ScanningObject_LaserPoint
    };

    // 设备信息
    public struct tagDeviceDetails
    {
        public emDeviceType m_Type;                         //设备类型
        /// <summary>
        /// With the struct's default ANSI character set each char takes one byte, so each of these
        /// arrays is a 32-byte inline buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] m_FirmwareVersion;     // 固件版本
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public char[] m_SerialNum;           // 序列号
        public Int32 m_LicenseDay;           //授权启动天数
        /// <summary>
        /// I1 marshals the bool as one byte, whereas a bool field without it is marshalled as a
        /// 4-byte value, which would shift the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool m_Work;                 //仪器是否在工作状态
    };

    public struct tagDeviceTemperatureInfo
    {
        /// <summary>
        /// A pointer rather than inline text, so the serial number has to be read from the native
        /// memory it points to.
        /// </summary>
        public IntPtr m_SerialNumber;//设备序列吗
        public float m_TemperatureLeftcamera; // 左摄像头温度
        public float m_TemperatureRightcamera; //右摄像头温度
        public float m_TemperatureDevice;//微处理温度
    }

    // 帧数据
    public struct tagFrameData
    {
        // 合并结果矩阵
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public double[] m_ScannerRotate;
        // 合并结果矩阵
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public double[] m_ScannerTranslation;
        // 标识点
        public tagMarkPointList m_MarkPointList;
    };

    // 激光点信息
    [Serializable]
    public struct tagLaserPoint
    {
        public Int32 m_Index;   //激光点标识
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] m_Point;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public float[] m_Normal;
        public Int32 m_Flag;
    }

    // 激光点列表
    [Serializable]
    public struct tagLaserPointsList
    {
        public Int32 m_Count;           //扫描点个数
        /// <summary>
        /// Element i of the native array starts at m_pLaserPoints + i * 32. tagLaserPoint is an
        /// Int32, two 3-float arrays and another Int32, all 4-byte aligned: 4 + 12 + 12 + 4 = 32
        /// bytes.
        /// </summary>
        public IntPtr m_pLaserPoints;   //扫描点数组
    };

    // 标识点信息
    [Serializable]
    public struct tagMarkPoint
    {
        /// <summary>
        /// The stride for stepping through m_pMarkPoints should come from Marshal.SizeOf rather
        /// than from summed field sizes, because the doubles after m_Index force padding.
        /// </summary>
        public Int32 m_Index;   //标识点标识
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public Double[] m_Point;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public Double[] m_Normal;  //标识点法向量
        public Double m_Radius;     //标识点半径
        public Double m_Confidence; //标识点可信度
        public Int32 m_Flag;        //标识点标记 0-正常点 1-临时点
    };

    // 标识点列表
    public struct tagMarkPointList
    {
        /// <summary>
        /// This bool has no MarshalAs, so it is marshalled as a 4-byte value, unlike m_Work in
        /// tagDeviceDetails.
        /// </summary>
        public bool m_isTemp;   //待确认的临时标识点存在与否
        public Int32 m_Count;   //标识点数目
        public IntPtr m_pMarkPoints;    //标识点数组
    };

    // 网格化参数
    public struct tagMeshingParam
    {
        /// <summary>
        /// Layout is three Byte fields, one pad byte, m_SmallHoleEdges at offset 4, the two
        /// remaining bytes at 6 and 7, and the float at 8, for 12 bytes in all.
        /// </summary>
        public Byte m_FillSmallHole;    //是否开启填补环境小孔
        public Byte m_FillMarkPointHole; //是否开启填补标识点小孔
        public Byte m_HighPrecisionMode; //是否开启高精度模式
        public Int16 m_SmallHoleEdges;   //小孔最大边长
        public Byte m_SmoothLevel;  //平滑等级(0-不平滑、1\2\3-依次增强平滑强度）
        public Byte m_OptimizationLevel;//原始数据优化强度(0-不优化、1\2\3-依次提高优化强度)
        public float m_MarkPointThickness;  //标识点厚度（目前已不再做参数输入，保留是为了兼容）
    };

    public struct tagRemoveList
    {
        public Int32 m_Count;   //删除点个数
        public IntPtr m_pIndex; //删除点索引
        public IntPtr m_pFineFlag;  //细部扫描标识
    };

    // 扫描参数
    public struct tagScanParam
    {
        // GPU取3, CPU取5
        public float m_DataDensity;             //数据密度
        // 在finelevel为0时，ScanningDensity表示数据密度
        //  在finelevel为1、2时，ScanningDensity表示网格密度
        // 2024-01-24:添加"smart"扫描模式，将所有密度相关的操作改为浮点数计算并可以通过finelevel区分普通scan扫描与精扫描，配合使用，0-粗扫；1-普通scan扫描；2-精扫；
        public byte m_FineLevel;                // 细部扫描等级 0-ScanAll(原全部扫描) 1、-Scan(原快速扫描)
    }

    // 扫描仪按键触发信息
    public struct tagScannerButtonTriggerInfo
    {
        public emScannerButtonId m_ButtonId;           //触发按键ID
        public emScannerButtonAction m_Action;			//触发按键动作
    };

    // 距离提示信息
    public struct tagScannerObjectDistance
    {
        public emScannerObjectDistance m_DistanceLevel;    //距离等级
        public float m_Ratio;       //等级值0（远）-1（近）
        public int m_LaserPointNum; //可观察到的激光点数目
    };

    public struct tagStopParam
    {
        public float m_MarkPointExtension;  //标识点外延衰减系数，保留不再使用
    }
};
