/*
 * Groups a finished command's name, success flag, access counter and outputs as private properties
 * of an internal class.
 */
using System;
using System.Collections.Generic;

namespace API.Globals
{
    [Serializable]
    class ScriptFinishedDetails
    {
        private string CommandName { get; set; }
        private bool ExecutionWasSuccessful { get; set; }
        private int OutputAccessedAlready { get; set; }
        private List<Object> Outputs { get; set; }

    }
}
