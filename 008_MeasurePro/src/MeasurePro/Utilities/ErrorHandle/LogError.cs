/*
 * Holds one shared log4net logger and a set of delegates that write a message at info, debug or
 * error level only when that level is enabled. log4net is configured from the application
 * configuration the first time the class is touched. Callers either pass their own ILog to a
 * delegate or go through the shared logger via LogInfoT and MeasureProErrorHandler. SetLogPath
 * reloads that configuration and then points the root file appender named RollingFileAppender at a
 * new file.
 */
using System;
using System.Reflection;
using log4net;
using log4net.Config;

namespace MeasurePro.Utilities.ErrorHandle
{
    static class LogError
    {
        /// <summary>
        /// Named after LogError's own type; it is set in the static constructor, so any first
        /// access to this class also runs XmlConfigurator.Configure.
        /// </summary>
        public static readonly ILog logger;
        public static readonly Action<ILog, string> LogInfo;
        public static readonly Action<string> LogInfoT;
        public static readonly Action<ILog, string> LogInfoPDB;
        public static readonly Action<ILog, string> LogDebug;
        public static readonly Action<ILog, string> LogException;

        static LogError()
        {
            logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            // Each delegate tests the level flag before writing, so a disabled level costs only
            // that check.
            LogInfo = delegate(ILog log, string string_to_log)
                          {
                              if (log.IsInfoEnabled) log.Info(string_to_log);
                          };
            // Same as LogInfo but always writes through the shared logger rather than a
            // caller-supplied one.
            LogInfoT = delegate (string string_to_log)
            {
                if (logger.IsInfoEnabled) logger.Info(string_to_log);
            };
            LogInfoPDB = delegate(ILog log, string string_to_log)
                         {
                         };
            LogDebug = delegate(ILog log, string string_to_log)
                       {
                           if (log.IsDebugEnabled) log.Debug(string_to_log);
                       };

            LogException = delegate(ILog log, string string_to_log)
                           {
                               if (log.IsErrorEnabled) log.Error(string_to_log);
                           };
            try
            {
                XmlConfigurator.Configure();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Logs a caught exception as every catch block of the program does: the message, then the stack trace.
        /// </summary>
        public static void MeasureProErrorHandler(Exception exception)
        {
            logger.Error("Exception Message: " + exception.Message);
            logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }

        public static void SetLogPath(string newPath)
        {
            // Configuration is reloaded before the appenders are searched, so the loop sees the
            // appenders defined by the configuration file.
            XmlConfigurator.Configure();
            var repo = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();

            foreach (log4net.Appender.IAppender appender in repo.Root.Appenders)
            {
                // Only a root appender that is a FileAppender (or derives from one) and whose name
                // is exactly RollingFileAppender is changed; other appenders keep their paths.
                if (appender is log4net.Appender.FileAppender && appender.Name.Equals("RollingFileAppender"))
                {
                    var fileAppender = (log4net.Appender.FileAppender)appender;
                    string logFileLocation = newPath;
                    fileAppender.File = logFileLocation;
                    // ActivateOptions applies the new File value, because setting the property
                    // alone does not reopen the file.
                    fileAppender.ActivateOptions();
                }
            }
        }
    }
}
