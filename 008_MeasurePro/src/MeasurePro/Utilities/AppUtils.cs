namespace MeasurePro.Utilities
{
    /// <summary>
    /// Prefixes of the two log lines written for a caught exception (message, then stack trace).
    /// </summary>
    public static class AppUtils
    {
        public const string ExceptionMessage = "Exception Message: ";
        public const string ExceptionStackTrace = "Exception Stack Trace: ";
    }
}
