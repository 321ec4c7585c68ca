/*
 * Static front end over three named Logger instances, for errors, time measurements and web
 * messages. Log and WebLog pass the caller line, member and file path, filled in at the call site,
 * on to the underlying logger. LogTime_Add collects timestamped marks in two parallel lists until
 * LogTime_End writes the elapsed seconds for each mark and clears them. SendAllLogFiles uploads
 * log files only when the settings switch allows it.
 */
using caltaVo.ErrorManagement;
using seldeDor.utils;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace seldeDor.ErrorManagment
{
    public static class ZalnolixTemplate_Logger
    {
        /// <summary>
        /// These loggers are internal so the file-system printer can read their files; errorLogger
        /// keeps the default Type, unlike the other two.
        /// </summary>
        internal static Logger errorLogger = new Logger("Errors");
        internal static Logger timeLogger = new Logger("Time") { Type = ErrorFileType.timeLogger };
        internal static Logger webLogger = new Logger("webLogger") { Type = ErrorFileType.webLogger };

        /// <summary>
        /// Parallel lists: index i in both belongs to the same mark, so entries must always be
        /// added and cleared together.
        /// </summary>
        private static List<DateTime> timeLogging = new List<DateTime>();
        private static List<string> timeLoggingMessage = new List<string>();

        ///-------------------------------------------------------------------------
        /// <see cref="Log(LogLevel, string, Exception,int, string, string)"/>
        ///-------------------------------------------------------------------------
        public static void Log(LogLevel logLevel, Exception exception, [CallerLineNumber] int linenumber = 0, [CallerMemberName] string caller = null, [CallerFilePath] string callingFilePath = "")
        {
            // The caller info is passed on explicitly so that the original call site is recorded,
            // not this overload.
            Log(logLevel, string.Empty, exception, linenumber, caller, callingFilePath);
        }
        public static void Log(LogLevel logLevel, string message, Exception exception = null, [CallerLineNumber] int linenumber = 0, [CallerMemberName] string caller = null, [CallerFilePath] string callingFilePath = "")
        {
            errorLogger.Log(logLevel, message, exception, linenumber, caller, callingFilePath);
        }

        //---------------------------------------------------
        public static void WebLog(LogLevel logLevel, string message, [CallerLineNumber] int linenumber = 0, [CallerMemberName] string caller = null, [CallerFilePath] string callingFilePath = "")
        {
            webLogger.Log(logLevel, message, null, linenumber, caller, callingFilePath);

        }
        //---------------------------------------------------
        public static void LogTime_Add(string message)
        {
            timeLogging.Add(DateTime.Now);
            timeLoggingMessage.Add(message);
            timeLogger.SimpleLog(message + ": " + DateTime.Now.ToLongTimeString());
        }
        public static void LogTime_End()
        {
            // The final mark gets an empty message, so the end time is always the last element.
            timeLogging.Add(DateTime.Now);
            timeLoggingMessage.Add("");
            // This value is only a placeholder; it is overwritten by the first item.
            DateTime startTime = DateTime.Now;
            int count = 0;
            // Durations are measured from the first mark, not from the previous one. Example:
            // Add("A") at 10:00:00, Add("B") at 10:00:02 and End at 10:00:05 give MaxCount 2 and
            // the lines Start A, "2s, B", then Ende with 5s. If End is called with no prior Add,
            // the single entry has count 0 equal to MaxCount 0, so only the start line is written.
            int MaxCount = timeLogging.Count - 1;
            foreach (var item in timeLogging)
            {
                if (count == 0)
                {
                    startTime = item;

                    timeLogger.Log(LogLevel.ErrorLog, "Zeitmessung Start " + item.ToLongTimeString() + " " + timeLoggingMessage[count]);
                }
                else if (count == MaxCount)
                {
                    timeLogger.Log(LogLevel.ErrorLog, "Zeitmessung Ende " + item.ToLongTimeString() + " Dauer: " + (item - startTime).TotalSeconds.ToString() + "s, " + timeLoggingMessage[count]);
                    timeLogger.Log(LogLevel.ErrorLog, "--------------------------------------------------------------------------------------");
                }
                else
                {
                    timeLogger.Log(LogLevel.ErrorLog, "Zeitmessung " + item.ToLongTimeString() + " Dauer: " + (item - startTime).TotalSeconds.ToString() + "s, " + timeLoggingMessage[count]);
                }
                count++;
            }
            // Clearing here makes the next LogTime_Add begin a new measurement.
            timeLogging.Clear();
            timeLoggingMessage.Clear();
        }
        //------------------------------------------------------
        public static void SetLoggingError(bool value)
        {
            // Only the error and time loggers follow these switches; webLogger is left unchanged.
            errorLogger.IsLoggingError = value;
            timeLogger.IsLoggingError = value;
        }
        public static void SetLoggingAction(bool value)
        {
            errorLogger.IsLoggingAction = value;
            timeLogger.IsLoggingAction = value;


        }
        /// <summary>
        /// The name is 14 digits (day, month, four-digit year, 24-hour hour, minute, second) with
        /// no separators, plus ".txt".
        /// </summary>
        public static string CreateFileName(DateTime time)
        {
            // The pattern Logger.SendAndDeleteingLogFiles parses back, in every culture.
            return time.ToString("ddMMyyyyHHmmss", System.Globalization.CultureInfo.InvariantCulture) + ".txt";
        }

        internal static void SendAllLogFiles(bool onlyEroor = false)
        {
            // The "ErrorReport" switch in the settings turns the upload off.
            if (!caltaVo.CaltaVo.Settings.IsErrorSendingON)
            {
                return;
            }
            // With onlyEroor set only the error log is uploaded, otherwise the error and web logs
            // are; the time log is not uploaded by this method.
            if (onlyEroor)
            {
                errorLogger.SendAndDeleteingLogFiles();
                return;
            }
            else
            {
                errorLogger.SendAndDeleteingLogFiles();
                webLogger.SendAndDeleteingLogFiles();
            }
        }
    }
}
