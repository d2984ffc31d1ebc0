namespace MeasurePro.Models
{
    /// <summary>
    /// State of one running script loop (Loop Start / Foreach), kept on the InternalLoops stack of the
    /// script being executed; LoopEnd reads and counts it down in place.
    /// </summary>
    public class ScriptLoopDetails
    {
        public int RemainingLoops { get; set; }
        public int TotalLoopCount { get; set; }
        public int InternalLoopCount { get; set; }
        public int InternalLoopStartIndex { get; set; }
        public int LoopBreakIndex { get; set; }
        public int LoopIndentifier { get; set; }
        public bool InfiniteLoop { get; set; }
        public string ForeachVariableName { get; set; }
    }
}
