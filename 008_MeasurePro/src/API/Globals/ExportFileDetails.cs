/*
 * Holds the settings for one export: target directory, export kind and data format, a zip flag,
 * the file extension, and feature types. It derives from the extension the dotted suffix and the
 * delimiter placed between values. getExtensionFromFilePath maps a path back to an extension
 * value, falling back to XYZ.
 */
using System.Collections.Generic;
using System.IO;

namespace API.Globals
{
    [System.Serializable]
    public class ExportFileDetails
    {
        public string DirectoryPath { get; set; } = string.Empty;
        public ImportExportFileKind ExportKind { get; set; } 
        public ExportDataFormat ExportDataFormat { get; set; }
        public bool CompressToZipFolder { get; set; } 

        public ExportFileExtension ExportFileExtension { get; set; } = ExportFileExtension.XYZ;

        public FeatureType FeatureType { get; set; } = FeatureType.None;
        public List<FeatureType> FeatureTypesToBeExported { get; set; } = new List<FeatureType>();

        public ExportFileDetails()
        {
        }
        /// <summary>
        /// Copies every setting except FeatureTypesToBeExported, so the copy starts with its own
        /// empty feature list.
        /// </summary>
        public ExportFileDetails(ExportFileDetails exportFileDetails)
        {
            ExportKind = exportFileDetails.ExportKind;
            ExportDataFormat = exportFileDetails.ExportDataFormat;
            DirectoryPath = exportFileDetails.DirectoryPath;
            CompressToZipFolder = exportFileDetails.CompressToZipFolder;
            ExportFileExtension = exportFileDetails.ExportFileExtension;
            FeatureType = exportFileDetails.FeatureType;
        }

        public string FullNameWithExtension()
        {
            // Returns only the suffix, not a file name. XYZ gives ".xyz", and any leading or
            // trailing underscores in the enum name are removed.
            string extensionStr = $".{ExportFileExtension.ToString().Trim('_').ToLower()}";
            return (extensionStr);
        }

        public string DelimiterBasedOnExtension()
        {
            string delimiter;
            // XYZ, and whatever extension has value zero, use a space; every other extension, such
            // as CSV or TXT, uses a comma.
            if (ExportFileExtension == ExportFileExtension.XYZ || ExportFileExtension == default(ExportFileExtension))
            {
                delimiter = " ";
            }
            else
            {
                delimiter = ",";
            }

            return delimiter;
        }

        public ExportFileExtension getExtensionFromFilePath(string filePath)
        {
            string fileExtension = Path.GetExtension(filePath);
            // Matching is case-sensitive, so ".CSV", an unknown suffix and a path with no
            // extension all fall through to XYZ.
            switch (fileExtension)
            {
                case ".txt":
                    return ExportFileExtension.TXT;
                case ".csv":
                    return ExportFileExtension.CSV;
                case ".xyz":
                    return ExportFileExtension.XYZ;
                case ".igs":
                    return ExportFileExtension.IGS;
                default:
                    return ExportFileExtension.XYZ;
            }
        }

        /// <summary>
        /// FeatureTypesToBeExported is left out of the text.
        /// </summary>
        public override string ToString()
        {
             return $"ExportKind: {ExportKind},ExportDataFormat: {ExportDataFormat}," +
                    $"DirectoryPath: {DirectoryPath}," +
                    $"CompressToZipFolder: {CompressToZipFolder}," +
                    $"ExportFileExtension: {ExportFileExtension}," +
                    $"FeatureType: {FeatureType}";
        }
    }
}
