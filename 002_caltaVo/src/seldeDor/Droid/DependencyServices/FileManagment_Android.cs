/*
 * Handles file work on Android for the shared code: it clears a picture folder, deletes and writes
 * files under the app data directory, and hands PDF bytes to the helpers in
 * caltaVo.Droid.Utils.FileManagment. Most methods catch exceptions, log them through
 * ZalnolixTemplate_Logger and return false instead of throwing. OpenPDF runs a chain of fallbacks
 * and tells the user through toasts when a step fails.
 */
using Android.OS;
using seldeDor.DependencyServices;
using seldeDor.ErrorManagment;
using seldeDor.utils;
using System;
using System.IO;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(seldeDor.Droid.DependencyServices.FileManagment_Android))]

namespace seldeDor.Droid.DependencyServices
{
  public class FileManagment_Android : seldeDor.DependencyServices.IZalnolix_FileManagment
  {
    public string ApplicationDirectory => System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

    public void ClearSpecialFolder(SpecialFolder folder)
    {
      string path = null;
      // Only DCIM maps to a path. Every other folder value leaves path null, so nothing is
      // deleted.
      if (folder == SpecialFolder.DCIM)
        path = "/storage/emulated/0/Android/data/" + Xamarin.Essentials.AppInfo.PackageName + "/files/Pictures/CrossMediaPlugin";
        try
      {
        if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
        {
          // Only files at the top level are deleted. Subdirectories and their contents are left in
          // place.
          string[] filePaths = Directory.GetFiles(path);
          foreach (string filePath in filePaths)
            File.Delete(filePath);
        }
      }
      catch (Exception e)
      {
        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
      }
    }


    public bool DelteFile(string folder, string filename)
    {
      Java.IO.File folderDirectory = null;
      Java.IO.File file = null;
      try
      {
        string appDirectory = ApplicationDirectory;
        // With no folder given, this public-directory path is used. With a folder, the path
        // becomes appDirectory/folder, and Mkdirs creates it if missing.
        folderDirectory = global::Android.OS.Environment.GetExternalStoragePublicDirectory(appDirectory);
        if (!string.IsNullOrEmpty(folder))
        {
          folderDirectory = new Java.IO.File(appDirectory, folder);
          folderDirectory.Mkdirs();
        }

        file = new Java.IO.File(folderDirectory, filename);
        // The boolean that Delete returns is ignored, so the method returns true even when no file
        // existed. It returns false only when an exception is thrown.
        file.Delete();
        return true;
      }
      catch(Exception e)
      {
        ZalnolixTemplate_Logger.Log(LogLevel.ErrorLog, e);
        return false;
      }
      finally
      {
        // The Java.IO.File wrappers are disposed on every path, including the failure path.
        folderDirectory?.Dispose();
        file?.Dispose();
      }
    }

    public async Task<bool> SaveArrayAsync(byte[] data, string folder, string filename)
    {
      Java.IO.File folderDirectory = null;
      try
      {
        string appDirectory = ApplicationDirectory;
        folderDirectory = global::Android.OS.Environment.GetExternalStoragePublicDirectory(appDirectory);
        if (!string.IsNullOrEmpty(folder))
        {
          folderDirectory = new Java.IO.File(appDirectory, folder);
          folderDirectory.Mkdirs();
        }
        
        using (var file = new Java.IO.File(folderDirectory, filename))
        {
          // CreateNewFile leaves an existing file as it is. FileOutputStream then overwrites its
          // contents from the start.
          file.CreateNewFile();
          using (var outputStream = new Java.IO.FileOutputStream(file))
          {
             await outputStream.WriteAsync(data);
               return true;
          }
        }
      }
      catch (Exception e)
      {
        // Failures are logged at ActionLog level with only the exception message.
        ZalnolixTemplate_Logger.Log(LogLevel.ActionLog, e.Message);
        return false;
      }

      finally
      {
        folderDirectory?.Dispose();
      }
    }



    /// <summary>
    /// This is async void, so callers cannot await it or see its failures. The storage permission
    /// is requested before anything is written.
    /// </summary>
    public async void OpenPDF(byte[] bytes, string fileNameWithoutExtention)
    {
      #pragma warning disable CS0618 // Typ oder Element ist veraltet
      await CheckPermissions.StoragePermissionAsync();
      #pragma warning restore CS0618 // Typ oder Element ist veraltet

      string filePath;
      // ExportFile returns whether the PDF was written and sets filePath, which OpenFile then
      // uses.
      bool exported = caltaVo.Droid.Utils.FileManagment.ExportFile(bytes, fileNameWithoutExtention + ".pdf", out filePath);
      if( exported ==true)
      {
        var success = await caltaVo.Droid.Utils.FileManagment.OpenFile(filePath);
        if(success == false)
        {
          // If the exported copy cannot be opened, ExportFileTemp is tried with the same bytes.
          success = await caltaVo.Droid.Utils.FileManagment.ExportFileTemp(bytes);
          if (success == false)
          {
            // The toast tells the user, in German, that the PDF could not be opened automatically
            // but is waiting in the download folder.
            Android.Widget.Toast.MakeText(Xamarin.Forms.Forms.Context, "Die PDF Datei konnte nicht autoamatisch geöffnet werden. Sie liegt im Download verzeichnis bereit", Android.Widget.ToastLength.Short).Show();
          }
        }
      }
      else
      {
        // When the export to the download folder fails, the user is told and the temporary export
        // is still tried.
        Android.Widget.Toast.MakeText(Xamarin.Forms.Forms.Context, "Die PDF Datei konnte nicht im Downloadverzeichnis abgelegt werden", Android.Widget.ToastLength.Short).Show();
        var success = await caltaVo.Droid.Utils.FileManagment.ExportFileTemp(bytes);
        if (success == false)
        {
          Android.Widget.Toast.MakeText(Xamarin.Forms.Forms.Context, "Die PDF Datei konnte nicht geöffnet werden.", Android.Widget.ToastLength.Short).Show();
        }
      }
  
    }
  }
}
