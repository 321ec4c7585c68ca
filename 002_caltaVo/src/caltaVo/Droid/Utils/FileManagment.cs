/*
 * Writes byte arrays to storage and opens them with the device's default viewer. ExportFile
 * chooses the write method by Android version. Before Android 10, it writes the file directly into
 * the public Downloads folder. From Android 10, it inserts a Downloads entry through MediaStore,
 * streams the bytes through the ContentResolver, and then looks up the file path from the returned
 * URI. Write failures are logged and reported as false. ExportFileTemp instead writes a fixed
 * temp.pdf into the app's own external files folder and opens it.
 */
using Android.App;
using seldeDor.Droid;
using seldeDor.ErrorManagment;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Android.OS.Environment;


namespace caltaVo.Droid.Utils
{
    static class FileManagment
    {
        public static string getExternalStoragePath()
        {
            // Passing null to GetExternalFilesDir returns the root of the app-specific external
            // folder rather than a typed subfolder.
            return Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath;
        }

        public static bool ExportFile(byte[] contents, string filename, out string newFilePath)
        {
            var androidVersion = DeviceInfo.Version;
            var result = false;
            // Major is the Android release number, so 9 takes the direct-file path (API 28) and 10
            // or higher takes the MediaStore path (API 29).
            if (androidVersion.Major < 10)
            {
                result = WriteAPI28AndBelow(contents, filename, out newFilePath);
            }
            else
            {
                // Android 10 or higher
                result = WriteAPI29AndAbove(contents, filename, out newFilePath);
            }

            return result;
        }

        [Android.Annotation.TargetApi(Value = 28)]
        static bool WriteAPI28AndBelow(byte[] contents, string filename, out string newTotalFilePath)
        {
            // Builds the public Downloads folder path under the shared external storage root.
            var fullPath = Path.Combine(ExternalStorageDirectory.AbsolutePath, DirectoryDownloads);
            var totalpath = System.IO.Path.Combine(fullPath, filename);
            // The out path is set before anything can fail, so the caller receives it even when
            // the method returns false.
            newTotalFilePath = totalpath;
            var file = new FileInfo(totalpath);

            // delete duplicate
            if (file.Exists)
            {
                try
                {
                    file.Delete();
                }
                catch (Exception ex)
                {
                    ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "FileManagment WriteAPI28AndBelow" + ex.Message, ex);
                    return false;
                }
            }

            try
            {
                using StreamWriter writer = new StreamWriter(totalpath);
                // The bytes go straight to the underlying stream, so no text encoding is applied
                // to the contents.
                writer.BaseStream.Write(contents, 0, contents.Length);
                writer.Close();
                writer.DisposeAsync();
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "FileManagment WriteAPI28AndBelow" + ex.Message, ex);
                return false;
            }

            return true;
        }

        static bool WriteAPI29AndAbove(byte[] contents, string filename, out string newTotalFilePath)
        {
            // Stays empty whenever the method returns false.
            newTotalFilePath = "";
            // Strips the extension: "report.pdf" becomes "report" for DisplayName, while Title
            // keeps the full "report.pdf".
            string name = Path.ChangeExtension(filename, null);
            int size = contents.Length;


            var contentValues = new Android.Content.ContentValues();
            var resolver = Android.App.Application.Context.ApplicationContext.ContentResolver;

            contentValues.Put(Android.Provider.MediaStore.IMediaColumns.Title, filename);
            // The MIME type is always application/pdf, whatever the contents or file extension.
            contentValues.Put(Android.Provider.MediaStore.IMediaColumns.MimeType, "application/pdf");
            contentValues.Put(Android.Provider.MediaStore.IMediaColumns.Size, size);
            contentValues.Put(Android.Provider.MediaStore.IMediaColumns.DisplayName, name);
            Android.Net.Uri uri;

            try
            {
                // Creates the Downloads entry and returns the content URI that the bytes are
                // written to next.
                uri = resolver.Insert(Android.Provider.MediaStore.Downloads.ExternalContentUri, contentValues);
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "FileManagment WriteAPI29AndAbove" + ex.Message, ex);
                return false;
            }

            try
            {
                using var stream = resolver.OpenOutputStream(uri);
                stream.Write(contents, 0, contents.Length);
                stream.Close();
                stream.Dispose();
            }
            catch (Exception ex)
            {
                ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, "FileManagment WriteAPI29AndAbove" + ex.Message, ex);
                return false;
            }


            // Converts the content URI back into a filesystem path. This can be empty, because
            // GetFilePathFromUri returns an empty string when the query yields no row.
            newTotalFilePath = GetFilePathFromUri(uri);
            return true;
        }

        public static string GetFilePathFromUri(Android.Net.Uri uri)
        {
            string filePath = string.Empty;

            // Queries only the Data column, which holds the file path of a media entry.
            string[] projection = { Android.Provider.MediaStore.MediaColumns.Data };

            using var cursor = Android.App.Application.Context.ContentResolver.Query(uri, projection, null, null, null);
            // If the cursor is null or has no rows, the initial empty string is returned.
            if (cursor != null && cursor.MoveToFirst())
            {
                // Throws if the provider's result has no Data column.
                int column_index = cursor.GetColumnIndexOrThrow(Android.Provider.MediaStore.MediaColumns.Data);
                filePath = cursor.GetString(column_index);
            }

            return filePath;
        }

        public static async Task<bool> OpenFile(string filePath)
        {
            try
            {
                // Hands the file to whichever installed app handles its type. Any exception, for
                // example when no app can open it, becomes false.
                await Launcher.OpenAsync(new OpenFileRequest
                {
                    File = new ReadOnlyFile(filePath)
                }); ;
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        public static async Task<bool> ExportFileTemp(byte[] pdfByteArray)
        {

            try
            {
                // Every call uses the same name, and WriteAllBytes overwrites the previous
                // temp.pdf.
                string filename = "temp.pdf";
                var filePath = Path.Combine(getExternalStoragePath(), filename);
                File.WriteAllBytes(filePath, pdfByteArray);

                await Launcher.OpenAsync(new OpenFileRequest
                {
                    File = new ReadOnlyFile(filePath)
                });
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }


    }
}
