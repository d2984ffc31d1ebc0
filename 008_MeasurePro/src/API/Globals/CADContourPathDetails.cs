/*
 * Pairs an HPS shell key for a CAD contour path with a flag saying whether it was loaded from a
 * project. ShellKey can only be set by the constructors, so the parameterless one leaves it at its
 * default and LoadedFromProject false.
 */
using System;

namespace API.Globals
{
    [Serializable]
    public class CADContourPathDetails
    {
        public HPS.ShellKey ShellKey { get; private set; }
        public bool LoadedFromProject { get; set; }

        public CADContourPathDetails() { }
        public CADContourPathDetails(HPS.ShellKey shellKey)
        {
            try
            {
                ShellKey = shellKey;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public CADContourPathDetails(HPS.ShellKey shellKey, bool loadedFromProject)
        {
            try
            {
                // Unlike the one-argument constructor, which keeps the caller's key as passed,
                // this one builds a new HPS.ShellKey from it. If that throws, the key stays at its
                // default and the flag is not set.
                ShellKey = new HPS.ShellKey(shellKey);
                LoadedFromProject = loadedFromProject;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }
}
