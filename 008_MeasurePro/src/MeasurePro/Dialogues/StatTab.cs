namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Tab indices of the ReportStatistics window: tab 0 holds the tables, tab 1 the scatter graph
    /// (ReportStatisticsViewModel keeps one graph list per graph tab, at tab index minus one).
    /// </summary>
    public enum StatTab
    {
        Report = 0,
        ScatterGraph = 1
    }
}
