// Stand-in for Mono.Android's Java.IO: files of the phone, which are real files under the
// phone's data root (StandIn.Phone.DataRoot).
using System.IO;
using System.Threading.Tasks;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = Normalize(path);
        }

        /// <summary>As in Java, the child is a path below the parent even when it starts with a separator.</summary>
        public File(string parent, string child)
        {
            Path = Normalize(string.IsNullOrEmpty(parent) ? child : parent.TrimEnd('/') + "/" + child.TrimStart('/'));
        }

        public File(File parent, string child) : this(parent?.Path, child)
        {
        }

        static string Normalize(string path)
        {
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/");
            }
            return path.Length > 1 ? path.TrimEnd('/') : path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        /// <summary>Creates the folder and its parents; false when it exists already or cannot be made.</summary>
        public bool Mkdirs()
        {
            if (Exists())
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(Path);
                return true;
            }
            catch (System.IO.IOException)
            {
                return false;
            }
        }

        /// <summary>Creates an empty file; false when it exists already. Throws IOException when its folder is missing.</summary>
        public bool CreateNewFile()
        {
            if (Exists())
            {
                return false;
            }
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(AbsolutePath)))
            {
                throw new IOException("No such file or directory");
            }
            using (new FileStream(Path, FileMode.CreateNew))
            {
            }
            return true;
        }

        /// <summary>Deletes the file or empty folder; false when there was none.</summary>
        public bool Delete()
        {
            try
            {
                if (System.IO.File.Exists(Path))
                {
                    System.IO.File.Delete(Path);
                    return true;
                }
                if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0)
                {
                    Directory.Delete(Path);
                    return true;
                }
            }
            catch (System.IO.IOException)
            {
            }
            catch (System.UnauthorizedAccessException)
            {
            }
            return false;
        }

        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Throwable
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(byte[] buffer);

        public virtual Task WriteAsync(byte[] buffer)
        {
            Write(buffer);
            return Task.CompletedTask;
        }

        public virtual void Close()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }
    }

    /// <summary>Writes a file from its start (an existing file is overwritten).</summary>
    public class FileOutputStream : OutputStream
    {
        FileStream stream;

        public FileOutputStream(File file)
        {
            try
            {
                stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write);
            }
            catch (System.IO.IOException e)
            {
                throw new FileNotFoundException(file.Path + ": " + e.Message);
            }
            catch (System.UnauthorizedAccessException e)
            {
                throw new FileNotFoundException(file.Path + ": " + e.Message);
            }
        }

        public override void Write(byte[] buffer) => stream.Write(buffer, 0, buffer.Length);

        public override void Close()
        {
            stream?.Dispose();
            stream = null;
        }
    }

    /// <summary>An open file: here the path of the file it stands for.</summary>
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path)
        {
            Path = path;
        }

        /// <summary>The file this descriptor is open on (stand-in only).</summary>
        public string Path { get; }
    }
}
