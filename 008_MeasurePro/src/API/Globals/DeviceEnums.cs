using System;
using System.Runtime.Serialization;

namespace API.Globals
{
    /// <summary>
    /// PLC protocols MeasurePro can talk to; the PLC dialog lists the names (underscores shown as
    /// spaces) and uses the value as the list index.
    /// </summary>
    [Serializable]
    public enum PLCType
    {
        None,
        IxdaVia
    }

    /// <summary>
    /// SPC systems results can be sent to.
    /// </summary>
    [Serializable]
    public enum SPCType
    {
        None,
        IxdaVia
    }

    /// <summary>
    /// Linear rail kinds; the value is the index of the rail type list, index 1 selects the rotary layout.
    /// </summary>
    [Serializable]
    public enum LinearRailType
    {
        None,
        API
    }

    /// <summary>
    /// Devices reached over a serial COM port.
    /// </summary>
    [Serializable]
    public enum SerialCommPortDeviceType
    {
        None,
        I360Head
    }

    /// <summary>
    /// Axes of the rotary table of a linear rail.
    /// </summary>
    [Serializable]
    public enum RotaryTableAxes
    {
        [EnumMember(Value = "A")]
        A,
        [EnumMember(Value = "B")]
        B
    }

    [Serializable]
    public enum STLExportFormat
    {
        [EnumMember(Value = "ASCII")]
        ASCII,
        [EnumMember(Value = "Binary")]
        Binary
    }

    /// <summary>
    /// Result of the laser tracker's moving filter for the latest position.
    /// </summary>
    public enum LTStableCriteria
    {
        Stable,
        UnStable,
        Moving
    }

    /// <summary>
    /// Accessory used to stitch laser radar and laser tracker data.
    /// </summary>
    [Serializable]
    public enum LDLTComboStitchingAccessory
    {
        None,
        STS,
        ThreeSMRs,
        i360
    }

    /// <summary>
    /// RapidScan exposure item; the integer value is what RapidScanM.ExpItem holds (0 All, 1 LED, 2 Pattern).
    /// </summary>
    [Serializable]
    public enum RSExposureItem
    {
        [EnumMember(Value = "All")]
        All = 0,
        [EnumMember(Value = "LED")]
        LED = 1,
        [EnumMember(Value = "Pattern")]
        Pattern = 2
    }

    /// <summary>
    /// Product a PLC reports as being scanned; the protocol classes (IxdaViadProdInfo) derive from it.
    /// </summary>
    public class PLCCommProductIno
    {
        public string ProductID { get; set; }
        public string ModelID { get; set; }
    }

    /// <summary>
    /// Where an item's annotation was moved to: the marker translation and the annotation's
    /// bottom-left corner relative to it.
    /// </summary>
    [Serializable]
    public class AnnotationMovement
    {
        public Point3D Translation { get; set; }
        public Point3D AnnotationBottomLeft { get; set; }
    }
    /// <summary>
    /// How point cloud normals are shown; 0 means not shown (the details dialog uses the value as index).
    /// </summary>
    [Serializable]
    public enum NormalLinesDisplaySettings
    {
        None,
        NormalLines,
        Shading
    }

    /// <summary>
    /// Length uncertainty of an instrument, BaseError + EPM * distance (the scale bar check combines
    /// both feature distances as a root sum of squares); a default instance is all zero.
    /// </summary>
    [Serializable]
    public class DeviceTolerances
    {
        public double BaseError { get; set; }
        public double EPM { get; set; }

        public DeviceTolerances() : this(0, 0)
        {
        }

        public DeviceTolerances(double baseError, double epm)
        {
            BaseError = baseError;
            EPM = epm;
        }
    }

    /// <summary>
    /// Link to a linear rail controller; the value is the index of the protocol list (LinearRail talks TCP).
    /// </summary>
    [Serializable]
    public enum InstrumentCommunicationProtocol
    {
        None,
        TCP
    }

    /// <summary>
    /// Text encoding of the commands sent to a linear rail; gbk converts them to gb2312.
    /// </summary>
    [Serializable]
    public enum InstrumentEncodingType
    {
        None,
        gbk
    }
}
