/*
 * Carries the settings for importing one file: its kind and format, path, column count, normals
 * flag, nominal type, colour format, length unit, device position and point-group name. The
 * default and field-by-field constructors start from Initialize and then apply their arguments.
 * The copy constructor skips Initialize and copies each property directly.
 */
using System;

namespace API.Globals
{
    [Serializable]
    public class ImportingFileDetails
    {
        public ImportExportFileKind ImportKind { get; set; }
        public ImportFileFormat ImportFileFormat { get; set; }
        /// <summary>
        /// Objects made by the default or field-by-field constructor get the group name Group1 from
        /// Initialize; an empty group name remains only when the copy constructor fails on a null
        /// source.
        /// </summary>
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public int NumberOfColumnsToParse { get; set; }
        public bool IsNormalPresent { get; set; }
        /// <summary>
        /// Initialize leaves this, ColorFormat, ImportLengthUnitType and NumberOfColumnsToParse
        /// alone, so they keep these initial values unless a constructor sets them.
        /// </summary>
        public FeatureNominalType IsPointNominal { get; set; } = FeatureNominalType.Measured;
        public ColorFormat ColorFormat { get; set; }
        public LengthUnitType ImportLengthUnitType { get; set; }
        public string DevicePositionName { get; set; } = string.Empty;
        public string NewGroupForPoints { get; set; } = string.Empty;
        public bool GroupDataChecked { get; set; }

        public ImportingFileDetails()
        {
            Initialize();
        }

        /// <summary>
        /// FileName is not derived from the path and stays empty; IsNormalPresent and
        /// NumberOfColumnsToParse stay false and 0 unless set after construction.
        /// </summary>
        public ImportingFileDetails(ImportExportFileKind _ImportKind, ImportFileFormat _ImportFileFormat, string _FilePath, FeatureNominalType _IsPointNominal, ColorFormat _ColorFormat
            , LengthUnitType _ImportLengthUnitType, string _DevicePositionName, string _NewGroupForPoints)
        {
            try
            {
                Initialize();
                ImportKind = _ImportKind;
                ImportFileFormat = _ImportFileFormat;
                FilePath = _FilePath;
                IsPointNominal = _IsPointNominal;
                ColorFormat = _ColorFormat;
                ImportLengthUnitType = _ImportLengthUnitType;
                DevicePositionName = _DevicePositionName;
                NewGroupForPoints = _NewGroupForPoints;
                GroupDataChecked = false;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Copies all twelve properties without calling Initialize. A null source throws on the
        /// first read, and the catch leaves the initializer values, including an empty group name.
        /// </summary>
        public ImportingFileDetails(ImportingFileDetails rhs)
        {
            try
            {
                ImportKind = rhs.ImportKind;
                ImportFileFormat = rhs.ImportFileFormat;
                FileName = rhs.FileName;
                FilePath = rhs.FilePath;
                IsNormalPresent = rhs.IsNormalPresent;
                NumberOfColumnsToParse = rhs.NumberOfColumnsToParse;
                IsPointNominal = rhs.IsPointNominal;
                ColorFormat = rhs.ColorFormat;
                DevicePositionName = rhs.DevicePositionName;
                NewGroupForPoints = rhs.NewGroupForPoints;
                GroupDataChecked = rhs.GroupDataChecked;
                ImportLengthUnitType = rhs.ImportLengthUnitType;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Placeholders 0 to 10 match the eleven arguments by position; a placeholder without an
        /// argument makes string.Format throw, and nothing here catches it.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ImportKind: {0},ImportFileFormat: {1},FileName: {2},FilePath: {3},NumberOfColumnsToParse: {4},IsNormalPresent: {5},IsPointNominal: {6},ColorFormat: {7}, Device Position: {8}, Points Group Name: {9}GroupDataChecked: {10} ", 
                ImportKind, ImportFileFormat, FileName, FilePath, NumberOfColumnsToParse.ToString(), IsNormalPresent.ToString(), IsPointNominal.ToString(), ColorFormat.ToString(), DevicePositionName, NewGroupForPoints, GroupDataChecked);
        }

        /// <summary>
        /// Runs before the constructor's own assignments, so the explicit arguments overwrite these
        /// defaults.
        /// </summary>
        private void Initialize()
        {
            try
            {
                ImportKind = ImportExportFileKind.Point_Clouds;
                ImportFileFormat = ImportFileFormat.X_Y_Z;
                FileName = "";
                FilePath = "";
                IsNormalPresent = false;
                DevicePositionName = string.Empty;
                NewGroupForPoints = "Group1";
                GroupDataChecked = false;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
