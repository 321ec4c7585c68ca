namespace seldeDor.Connection.utils
{
    /// <summary>
    /// Is told the bytes of an upload as they are sent; nothing reads them.
    /// </summary>
    public class ProgressWatcher
    {
        public ProgressWatcher(long total)
        {
        }

        public void AddProgress(long bytes)
        {
        }
    }
}
