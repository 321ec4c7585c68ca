/*
 * Static helper for file access under the application directory. Relative paths are joined to
 * ApplicationDirectory and handled with System.IO. Clearing special folders, saving byte arrays,
 * opening PDFs and the directory location itself are handed to a platform implementation fetched
 * from the Xamarin.Forms DependencyService. That implementation is looked up on first use and kept
 * in a static field, so every call shares one instance. Reading and existence checks swallow
 * failures by logging or returning false, while deleting and writing let System.IO exceptions
 * reach the caller.
 */
using seldeDor.DependencyServices;
using seldeDor.ErrorManagment;
using seldeDor.utils;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace seldeDor.FileSystemManagement
{
    public static class ZalnolixTemplate_FileSystemManager
    {
        public static string ApplicationDirectory
        {
            get
            {
                return Manager.ApplicationDirectory;
            }
        }

        static IZalnolix_FileManagment manager;
        /// <summary>
        /// Fetched with DependencyFetchTarget.GlobalInstance, so the platform's shared instance is
        /// returned. The null check means the lookup runs once, and later calls reuse the cached
        /// value.
        /// </summary>
        static IZalnolix_FileManagment Manager
        {
            get
            {
                if (manager == null)
                {
                    manager = DependencyService.Get<IZalnolix_FileManagment>(DependencyFetchTarget.GlobalInstance);
                }
                return manager;
            }
        }
        public static void ClearSpecialFolder(SpecialFolder folder)
        {
            Manager.ClearSpecialFolder(folder);

        }

        /// <summary>
        /// Tries two locations in turn. First the combined path is taken relative to
        /// ApplicationDirectory through the single-argument overload, then the combined path is
        /// used as it stands. When folder is absolute, Path.Combine in the overload returns it
        /// unchanged, so both steps target the same file and the second finds nothing left.
        /// </summary>
        public static void DelteFile(string folder, string filename)
        {
            string filePath = System.IO.Path.Combine(folder, filename);
            DelteFile(filePath);
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }

        }

        /// <summary>
        /// A null name is ignored, and a missing file is not an error.
        /// </summary>
        public static void DelteFile(string file)
        {
            if (file != null)
            {
                string filePath = System.IO.Path.Combine(ApplicationDirectory, file);

                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }
            }
        }

        public static Task<bool> SaveArrayAsync(byte[] data, string folder, string filename)
        {
            return Manager.SaveArrayAsync(data, folder, filename);
        }

        public static void WriteLineToTextFile(string line, string file)
        {
            // For a bare name such as "log.txt" the directory part is empty, so subDirectory is
            // ApplicationDirectory itself. For "logs/a.txt" it is ApplicationDirectory/logs.
            string subDirectory = System.IO.Path.Combine(ApplicationDirectory, System.IO.Path.GetDirectoryName(file));

            file = System.IO.Path.Combine(ApplicationDirectory, file);
            // For a new file, its folder is created if needed and the line is written with a line
            // ending. An existing file is opened in append mode, so earlier lines are kept.
            if (!System.IO.File.Exists(file))
            {
                if (!System.IO.Directory.Exists(subDirectory))
                {
                    System.IO.Directory.CreateDirectory(subDirectory);
                }

                string[] content = { line };
                System.IO.File.WriteAllLines(file, content);
            }
            else
            {
                using (var writer = new System.IO.StreamWriter(file, true))
                {
                    writer.WriteLine(line);
                }
            }
        }

        public static string LoadTextFile(string folder, string filename)
        {
            return LoadTextFile(System.IO.Path.Combine(folder, filename));
        }

        /// <summary>
        /// Returns null for a null name and an empty string when the file does not exist. Any read
        /// failure is logged at error level instead of thrown, and the empty string is returned.
        /// </summary>
        public static string LoadTextFile(string file)
        {
            if (file == null) return null;

            string filePath = System.IO.Path.Combine(ApplicationDirectory, file);
            string data = "";
            try
            {
                if (System.IO.File.Exists(filePath))
                {
                    using (System.IO.Stream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
                    {
                        using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                        {
                            data = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorManagment.ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, ex.Message, null);
            }


            return data;
        }

        /// <summary>
        /// Only joins the paths; the file need not exist. A rooted fileName comes back unchanged.
        /// </summary>
        public static string TotalPath(string fileName)
        {
            return System.IO.Path.Combine(ApplicationDirectory, fileName);
        }

        public static System.IO.FileInfo Fileinfo(string fileName)
        {
            return new System.IO.FileInfo(TotalPath(fileName));
        }

        /// <summary>
        /// Any exception, for example from a null name passed to Path.Combine, is reported as
        /// false.
        /// </summary>
        public static bool FileExist(string fileString)
        {
            try
            {
                return System.IO.File.Exists(System.IO.Path.Combine(ZalnolixTemplate_FileSystemManager.ApplicationDirectory, fileString));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void OpenPDF(byte[] bytes, string fileNameWithoutExtention)
        {
            Manager.OpenPDF(bytes, fileNameWithoutExtention);
        }
    }
}
