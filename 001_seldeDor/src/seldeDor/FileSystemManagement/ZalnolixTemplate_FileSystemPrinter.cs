/*
 * Dumps platform folder locations and their complete directory trees to the debug log, then the
 * contents of the error and time log files. Each section opens with its label padded with dashes
 * to the separator's width and closes with a full separator line. PrintFolder walks subdirectories
 * depth-first and lists each folder's files indented beneath it.
 */
using seldeDor.ErrorManagment;
using System;
using System.IO;

namespace seldeDor.FileSystemManagement
{
    public static class ZalnolixTemplate_FileSystemPrinter
    {
        /// <summary>
        /// Header labels are padded with the first (length minus label length) dashes, so a label
        /// longer than this string makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        private const string seperator = "------------------------------------------------------------------------------------";
        private const string oneTab = "   ";
        private const string Logger = "Logger";

        //------------------------------------------------------
        public static void PrintFolders()
        {
            StandartPrint("Environment.SpecialFolder.Personal", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            StandartPrint("Environment.SpecialFolder.ApplicationData", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            StandartPrint("Environment.SpecialFolder.LocalApplicationData", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            StandartPrint("Environment.SpecialFolder.LocalizedResources", Environment.GetFolderPath(Environment.SpecialFolder.LocalizedResources));
            StandartPrint("Environment.SpecialFolder.Resources", Environment.GetFolderPath(Environment.SpecialFolder.Resources));
            StandartPrint("Environment.CurrentDirectory)", Environment.CurrentDirectory);
            StandartPrint("ZalnolixFileManager.SystemDirectory)", Environment.SystemDirectory);
            StandartPrint("ZalnolixFileManager.ApplicationDirectory)", ZalnolixTemplate_FileSystemManager.ApplicationDirectory);


            // "Logger" has 6 characters, so it is followed by the separator minus 6 dashes and the
            // header lines up with the full separator.
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, Logger + seperator.Substring(0, seperator.Length - Logger.Length));
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, ZalnolixTemplate_Logger.errorLogger.LoadFileToString());
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, ZalnolixTemplate_Logger.timeLogger.LoadFileToString());
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, seperator);
        }
        public static void PrintFolder(string path)
        {
            // GetFolderPath returns an empty string for folders the platform lacks, so these are
            // skipped; the root "/" is never walked.
            if (string.IsNullOrEmpty(path))
                return;
            if (path == "/")
                return;

            // Any exception, such as denied access, ends the listing silently. A nested
            // PrintFolder catches its own errors, but a throw from PrintFiles aborts the remaining
            // siblings at this level.
            try
            {
                string[] folders = Directory.GetDirectories(path);
                foreach (var item in folders)
                {
                    // Output order is the folder path, then its files indented, then its
                    // subfolders recursively.
                    ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, item);
                    PrintFiles(item);
                    PrintFolder(item);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// There is no try here; errors rise to the calling PrintFolder loop.
        /// </summary>
        private static void PrintFiles(string path)
        {

            string[] files = Directory.GetFiles(path);
            foreach (var item in files)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, oneTab + item);
            }
        }

        /// <summary>
        /// Writes the padded header, the path, the tree below it and a closing separator.
        /// </summary>
        private static void StandartPrint(string Comment, string file)
        {
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, Comment + seperator.Substring(0, seperator.Length - Comment.Length));
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, file);
            PrintFolder(file);
            ZalnolixTemplate_Logger.Log(LogLevel.DebugInfo, seperator);
        }
    }
}
