using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace API.Globals
{
    /// <summary>
    /// Fixed values of the program: colours, line weights, time-outs (milliseconds), limits,
    /// the instrument CAD files next to the executable, and the project versions a project file
    /// is compared with on loading.
    /// </summary>
    public static class Constants
    {
        #region Versions
        /// <summary>
        /// The version of this build; project files record it when saved.
        /// </summary>
        public static readonly string MeasureProVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Projects older than this are opened through the old-project path (with a backup offer).
        /// </summary>
        public static readonly Version InstrumentChangesVersion = new Version(1, 0, 0, 0);

        /// <summary>
        /// The oldest project version that loads directly; not above InstrumentChangesVersion.
        /// </summary>
        public static readonly Version NewProjectVersion = new Version(1, 0, 0, 0);
        #endregion Versions

        #region Files
        public static readonly string ExeLocation = AppDomain.CurrentDomain.BaseDirectory;

        // Instrument models drawn in the scene, relative to ExeLocation.
        public static readonly string SMR_CAD = Path.Combine("InstrumentCAD", "SMR.hsf");
        public static readonly string LADAR_CAD = Path.Combine("InstrumentCAD", "LADAR.hsf");
        public static readonly string ILT_CAD = Path.Combine("InstrumentCAD", "ILT.hsf");
        public static readonly string RADIAN_PLUS_CAD = Path.Combine("InstrumentCAD", "RadianPlus.hsf");
        public static readonly string RADIAN_PRO_CAD = Path.Combine("InstrumentCAD", "RadianPro.hsf");

        /// <summary>
        /// Set at start-up to the support-file folder inside the temporary directory.
        /// </summary>
        public static string MPSupportFilesTempDirectory = Path.Combine(Path.GetTempPath(), "MPSupportFiles");

        /// <summary>
        /// CAD file extensions (lower case, without the dot) that are imported through HOOPS Exchange (hsf: the HPS stream).
        /// </summary>
        public static readonly HashSet<string> HoopsExchangeSupportedCADFormats = new HashSet<string>
        {
            "step", "stp", "iges", "igs", "catpart", "catproduct", "cgr", "sldprt", "sldasm", "prt", "asm",
            "x_t", "x_b", "xmt_txt", "jt", "sat", "sab", "3dxml", "ifc", "stl", "obj", "vda", "model",
            "par", "psm", "ipt", "iam", "3dm", "dwg", "dxf", "u3d", "prc", "wrl", "vrml", "hsf",
        };

        public static readonly Dictionary<ImportExportFileKind, string> ImportKindImageDict = new Dictionary<ImportExportFileKind, string>
        {
            { ImportExportFileKind.Point_Clouds, "../Images/TreeIcons/ParentNode/PointCloud.png" },
            { ImportExportFileKind.Points, "../Images/TreeIcons/ParentNode/FeaturePoint.png" },
            { ImportExportFileKind.Generated_Path, "../Images/TreeIcons/ParentNode/LadarPath.png" },
            { ImportExportFileKind.CAD, "../Images/TreeIcons/ParentNode/CAD.png" },
            { ImportExportFileKind.Features, "../Images/TreeIcons/ParentNode/Features.png" },
        };
        #endregion Files

        #region Display
        public static readonly PointColor ColorNominal = new PointColor(0, 112, 192);
        public static readonly PointColor ColorMeasured = new PointColor(0, 176, 80);
        public static readonly PointColor CADFeatureEdgeColor = new PointColor(128, 128, 128);
        public static readonly PointColor PointColorScannableInRange = new PointColor(0, 200, 0);
        public static readonly PointColor PointColorScannableOutRange = new PointColor(220, 0, 0);

        // Feature outline weights; the user features in pixels.
        public const float FeatureVizEdgeWeight = 2.0f;
        public const float AutoCADFeatureVizEdgeWeight = 1.0f;

        /// <summary>
        /// Factor by which the drawn frame axes grow or shrink per step.
        /// </summary>
        public const float FrameSizeMultiplier = 1.5f;

        /// <summary>
        /// Spacing of the range circles drawn around an instrument, in millimetres.
        /// </summary>
        public const float InstrumentCircleInterval = 1000f;

        public const double ReportGridRowHeight = 25;

        /// <summary>
        /// Format of residual errors in alignment results.
        /// </summary>
        public const string ResidualErrorValueDisplayPrecision = "F4";

        public static readonly Dictionary<StatusBarMessage, string> StatusBarColorDict = new Dictionary<StatusBarMessage, string>
        {
            { StatusBarMessage.Successful, "Green" },
            { StatusBarMessage.Failed, "Red" },
            { StatusBarMessage.Information, "Black" },
        };

        public const int NumberOfFilesForRecentFiles = 10;

        /// <summary>
        /// Name suffix of the range-cone subsegment under an instrument segment.
        /// </summary>
        public const string RangeConeUp = "_RangeConeUp";
        #endregion Display

        #region Instruments
        public const double RADIAN_90 = Math.PI / 2;

        /// <summary>
        /// Home position of the simulated LADAR, in millimetres.
        /// </summary>
        public static readonly Point3D LDSimulatedHome = new Point3D(0, 2000, 0);

        /// <summary>
        /// LDSimulatedHome as azimuth, elevation (degrees) and distance: straight ahead along +Y.
        /// </summary>
        public static readonly Point3D LDSimulatedHomeSpherical = new Point3D(0, 0, 2000);

        /// <summary>
        /// Home position of the simulated laser tracker, in millimetres.
        /// </summary>
        public static readonly Point3D LTSimulatedHome = new Point3D(0, 2000, 0);

        /// <summary>
        /// Probe diameters of the tracker reflectors in millimetres.
        /// </summary>
        public static readonly Dictionary<SMRSize, float> SMRSizeValues = new Dictionary<SMRSize, float>
        {
            { SMRSize.OneHalfInch, 38.1f },
            { SMRSize.HalfInch, 12.7f },
            { SMRSize.SeventhEigthInch, 22.225f },
        };

        public const int DeviceConnectionTimeout = 30000;
        public const int APILinearRailCommandTimeout = 60000;

        /// <summary>
        /// Number of 3-second waits for a scan to finish after a path was generated and scanned.
        /// </summary>
        public const int GeneratePathAndScanTimeoutForScanFinish = 200;

        // Timer intervals in milliseconds.
        public const double RealTimeDisplayTimerTickValue = 100;
        public const double ConnectionStatusCheckTimerTickValue = 1000;
        public const double LDWeatherStationRealTimeDisplayTimerTickValue = 1000;
        public const double LDVideoStreamingTimer = 40;

        /// <summary>
        /// Badly formatted lines of device data tolerated before reading stops.
        /// </summary>
        public const int MaxFormatExceptionError = 10;
        #endregion Instruments

        #region Data
        /// <summary>
        /// Largest number of points handed to the native libraries in one call.
        /// </summary>
        public const int MaxArraySizeToMoveBetweenCSharpCPP = 1000000;

        public const int NumberOfPointsToSerialzeAtTime = 100000;

        /// <summary>
        /// When false, a nominal feature takes only one measured feature; adding another is refused.
        /// </summary>
        public const bool SupportMultipleMeasuredForOneNominalFeature = false;

        /// <summary>
        /// Runs of white space, to collapse or remove them in names and read lines.
        /// </summary>
        public static readonly Regex Whitespace = new Regex(@"\s+");
        #endregion Data
    }
}
