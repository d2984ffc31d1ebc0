using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    /// <summary>
    /// One script line as it is written to a script file (one XML element per line): the command
    /// name, its argument values and the name of the variable its result is stored in.
    /// ArgumentTypes tells the XmlSerializer which types the arguments have when a line is written
    /// and is not written itself. A line is read back without them, so every enum and class that a
    /// registered command takes is included here; otherwise such an argument reads back as XmlNode[]
    /// and the line cannot run.
    /// </summary>
    [XmlInclude(typeof(List<string>))]
    [XmlInclude(typeof(ApplicationWindowState))]
    [XmlInclude(typeof(AutoFeatureExtractPCSelectionType))]
    [XmlInclude(typeof(ColorFormat))]
    [XmlInclude(typeof(ColorMapType))]
    [XmlInclude(typeof(ComparisonType))]
    [XmlInclude(typeof(ConnectionType))]
    [XmlInclude(typeof(ErrorComparison))]
    [XmlInclude(typeof(ExportCADType))]
    [XmlInclude(typeof(ExportDataFormat))]
    [XmlInclude(typeof(ExportFileExtension))]
    [XmlInclude(typeof(ExtractFeaturesEnum))]
    [XmlInclude(typeof(FeatureInSpaceOrientation))]
    [XmlInclude(typeof(FeatureNominalType))]
    [XmlInclude(typeof(FeatureType))]
    [XmlInclude(typeof(FittingType))]
    [XmlInclude(typeof(HoopsSegmentKeyIdentifier))]
    [XmlInclude(typeof(IScanLiteLaserType))]
    [XmlInclude(typeof(IScanLiteMarkerSize))]
    [XmlInclude(typeof(IScanLiteScanMode))]
    [XmlInclude(typeof(ImportExportFileKind))]
    [XmlInclude(typeof(ImportFileFormat))]
    [XmlInclude(typeof(InstrumentType))]
    [XmlInclude(typeof(LADARPathGenerationSettings))]
    [XmlInclude(typeof(LengthUnitType))]
    [XmlInclude(typeof(LinearRailAxes))]
    [XmlInclude(typeof(NodeType))]
    [XmlInclude(typeof(OutlierRemovalMethod))]
    [XmlInclude(typeof(Parity))]
    [XmlInclude(typeof(ProbingType))]
    [XmlInclude(typeof(RSExposureItem))]
    [XmlInclude(typeof(RobotType))]
    [XmlInclude(typeof(RotaryTableAxes))]
    [XmlInclude(typeof(SMRSize))]
    [XmlInclude(typeof(STLExportFormat))]
    [XmlInclude(typeof(SupportingInstrumentType))]
    [XmlInclude(typeof(VariableType))]
    [XmlInclude(typeof(MeasurePro.Wrappers.AxisForAlignment))]
    [XmlInclude(typeof(MPError.ErrorCode))]
    public class SerializableScriptItem
    {
        public string Name { get; set; }
        public List<object> InputParameters { get; set; } = new List<object>();
        public string ReturnVariableName { get; set; }

        [XmlIgnore]
        public List<Type> ArgumentTypes { get; set; } = new List<Type>();

        public SerializableScriptItem()
        {
        }

        public SerializableScriptItem(string name, List<Type> argumentTypes, List<object> inputParameters, string returnVariableName)
        {
            Name = name;
            ArgumentTypes = new List<Type>(argumentTypes);
            InputParameters = new List<object>(inputParameters);
            ReturnVariableName = returnVariableName;
        }
    }
}
