/*
 * Writes log lines to a text file under Logs/<fileName>, named from the logger's creation time,
 * and uploads older files. The Log overloads build one line from caller details filled in by the
 * Caller* attributes, the message and the exception. They write it only when the flag for that
 * level is on. On devices that ApiAppUtil does not recognise, the line goes to debug output
 * instead. NewErrors is a Preferences flag tied to the current file name and is set after each
 * file write. SendAndDeleteingLogFiles uploads files from the last seven days through
 * ZalnolixTemplate_Cloud.SendErrorFile, except the current one, and deletes each file once
 * uploaded or once too old.
 */
using caltaVo.API;
using seldeDor.ErrorManagment;
using seldeDor.FileSystemManagement;
using seldeDor.JSON;
using seldeDor.utils;
using System;
using System.Globalization;
using System.IO;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using caltaVo.Connection.Cloud;

namespace caltaVo.ErrorManagement
{
    public class Logger
    {
        internal bool IsLoggingAction { get; set; }
        /// <summary>
        /// Errors are written by default; actions only after IsLoggingAction is turned on.
        /// </summary>
        internal bool IsLoggingError { get; set; } = true;

        /// <summary>
        /// The key includes the current file name, so each logger file has its own flag.
        /// </summary>
        internal bool NewErrors
        {
            get
            {
                return Preferences.Get("Logger" + errorLogFileName, false);
            }
            set
            {
                Preferences.Set("Logger" + errorLogFileName, value);
            }
        }

        private static string baselogFolder
        {
            get
            {
                return "Logs";
            }
        }

        internal ErrorFileType Type { get; set; }

        private string folder => Path.Combine(baselogFolder, errorLogFolderName);
        private string errorLogFileName { get; set; } = string.Empty;
        private string errorLogFolderName { get; set; }

        internal string AbsoluteFilePath { get; private set; }
        /// <summary>
        /// Retention window used by SendAndDeleteingLogFiles: newer files are uploaded, older ones
        /// deleted without upload.
        /// </summary>
        private TimeSpan saveTime = TimeSpan.FromDays(7);

        /// <summary>
        /// An empty name throws, so a logger never writes directly into the Logs folder.
        /// SendAndDeleteingLogFiles parses file names as ddMMyyyyHHmmss, so CreateFileName must
        /// produce names in that form.
        /// </summary>
        public Logger(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new Exception();
            }
            errorLogFolderName = fileName;
            errorLogFileName = ZalnolixTemplate_Logger.CreateFileName(DateTime.Now);
            // Kept so that SendAndDeleteingLogFiles can skip the file this logger is still writing
            // to.
            AbsoluteFilePath = Path.Combine(ZalnolixTemplate_FileSystemManager.ApplicationDirectory, folder, errorLogFileName);
        }

        private void Log(string message)
        {
            var filename = Path.Combine(folder, errorLogFileName);
            if (caltaVo.API.ApiAppUtil.IsKnownDevice())
            {
                ZalnolixTemplate_FileSystemManager.WriteLineToTextFile(DateTime.Now.ToString() + " " + message, filename);
                NewErrors = true;
            }
            else
            {
                Print(message);
            }
        }

        public void Log(LogLevel  logLevel, Exception exception, [CallerLineNumber] int linenumber = 0,
            [CallerMemberName] string caller = null, // Member Name
            [CallerFilePath] string callingFilePath = "")
        {
            Log(logLevel, string.Empty, exception, linenumber, caller, callingFilePath);
        }
        public void Log(LogLevel logLevel, string message, Exception exception = null, [CallerLineNumber] int linenumber = 0,
           [CallerMemberName] string caller = null, // Member Name
           [CallerFilePath] string callingFilePath = "")
        {            
            string log = string.Empty;
            if (!string.IsNullOrEmpty(callingFilePath))
            {
                // Keeps the text after the last backslash; for example, "C:\src\Logger.cs" becomes
                // "Logger.cs". A path without a backslash gives LastIndexOf -1, so Substring(0)
                // keeps the whole path.
                log = "Klasse: " + callingFilePath.Substring(callingFilePath.LastIndexOf("\\") + 1) + " Methode: " + caller + " Line: " + linenumber.ToString();
            }
            else
            {
                log = " Methode: " + caller + " Line: " + linenumber.ToString();
            }
            if (!string.IsNullOrEmpty(message))
            {
                log = log + " Nachricht: " + message;
            }
            if (exception != null)
            {
                log = log + " Exception: " + exception.Message + " ExceptionType: " + exception.GetType()?.ToString() + " StackTrace: " + exception.StackTrace;
            }

            // Levels other than ErrorLog and ActionLog are never written to the file but are still
            // printed by DebugPrint.
            if (logLevel == LogLevel.ErrorLog)
            {
                if (IsLoggingError)
                { Log(logLevel.ToString() + " " + log); }
            }
            else if (logLevel == LogLevel.ActionLog)
            {
                if (IsLoggingAction)
                {
                    Log(logLevel.ToString() + " " + log);
                }
            }
            // Prints only the message without caller details, and only when Settings.IsLive is
            // false.
            DebugPrint(logLevel, message);
        }
        /// <summary>
        /// Writes the raw message, bypassing the level flags and caller details.
        /// </summary>
        public void SimpleLog(string message)
        {
            Log(message);
        }

        private void DebugPrint(LogLevel logLevel, string message)
        {
            if (!CaltaVo.Settings.IsLive)
            {
                Print(logLevel.ToString() + ": " + message);
            }
        }
        private void Print(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }




        internal string LoadFileToString()
        {
            return ZalnolixTemplate_FileSystemManager.LoadTextFile(folder, errorLogFileName);
        }

        internal void Delte_ZalnolixTemplateLogger_File()
        {
            ZalnolixTemplate_FileSystemManager.DelteFile(folder, errorLogFileName);
        }

        /// <summary>
        /// Rebuilds the file name from the time in the same way the constructor does, so it removes
        /// the file for that exact timestamp.
        /// </summary>
        internal void Delte_ZalnolixTemplateLogger_File(DateTime time)
        {
            var name = ZalnolixTemplate_Logger.CreateFileName(time);
            ZalnolixTemplate_FileSystemManager.DelteFile(folder, name);
        }

        internal void SendAndDeleteingLogFiles()
        {            
            try
            {
                var absolutepath = Path.Combine(ZalnolixTemplate_FileSystemManager.ApplicationDirectory, folder);
                if (!Directory.Exists(absolutepath))
                {
                    return;
                }
                string[] Files = Directory.GetFiles(absolutepath);
                foreach (string absolutefilepath in Files)
                {
                    // A file name that doesn't parse throws, and the catch below then ends the
                    // whole loop.
                    var time = DateTime.ParseExact(Path.GetFileNameWithoutExtension(absolutefilepath), "ddMMyyyyHHmmss", CultureInfo.InvariantCulture);
                    // For example, with a seven-day window a file from three days ago is uploaded,
                    // while one from eight days ago is deleted straight away.
                    if (time > (DateTime.Now - saveTime))
                    {
                        if (absolutefilepath != AbsoluteFilePath)
                        {
                            // absolutefilepath is already rooted, so Path.Combine returns it
                            // unchanged and the absolute path is what gets uploaded.
                            ZalnolixTemplate_Cloud.SendErrorFile(Type, Path.Combine(folder, absolutefilepath), out ZalnolixTemplate_Error error);
                            // The file is deleted only after an upload with no error; otherwise it
                            // stays for the next run.
                            if (error == null)
                            {
                                Delte_ZalnolixTemplateLogger_File(time);
                            }
                            else
                            {
                                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, error.Message);
                            }
                        }
                    }
                    else
                    {
                        Delte_ZalnolixTemplateLogger_File(time);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
