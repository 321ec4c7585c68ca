namespace seldeDor.Connection.utils
{
    /// <summary>
    /// Counts the bytes of an upload sent so far against the expected total.
    /// </summary>
    public class ProgressWatcher
    {
        public ProgressWatcher(long total)
        {
            Total = total;
        }

        public long Total { get; }

        public long Progress { get; private set; }

        public void AddProgress(long bytes)
        {
            Progress += bytes;
        }
    }
}
