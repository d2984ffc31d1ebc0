/*
 * Holds the four strings describing one file-type association: extension, program id, description,
 * executable path.
 */
namespace MeasurePro.ProjectManagement
{
    public class CFileAssociation
    {
        public string Extension { get; set; }
        public string ProgId { get; set; }
        public string FileTypeDescription { get; set; }
        public string ExecutableFilePath { get; set; }
    }
}
