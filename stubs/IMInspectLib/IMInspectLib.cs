// Stands in for the PolyWorks IMInspectLib COM interfaces that 009 calls and its embedded IMInspect.cs lacks (PolyWorks is the host program).
namespace IMInspectLib
{
    /// <summary>
    /// The PolyWorks|Inspector application object; LoadPw gets it from the running host.
    /// </summary>
    public interface IMInspect
    {
        void ProjectGetCurrent(out IIMInspectProject ppIIMInspectProject_);
    }

    public interface IIMInspectProject5
    {
        void DataCreateAsPointCloud2(out IIMPointCloud ppIIMPointCloud_, string pObjectName_, EPointCloudType pointCloudType_, bool interactive_);
    }

    public interface IIMCommandCenter
    {
        void ScriptExecuteFromFile(string pScriptFile_, string pArguments_);
    }
}
