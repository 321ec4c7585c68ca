// Stand-in for Mono.Android's Android.Media.MediaPlayer: no sound. It keeps its source,
// reports Prepared, records what was started (StandIn.Phone.MediaPlayed) and reports
// Completion when the phone says the clip ended (StandIn.Phone.FinishMedia).
using System;
using System.Collections.Generic;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        internal static readonly List<MediaPlayer> Playing = new List<MediaPlayer>();

        string dataSource;

        public event EventHandler Prepared;

        public event EventHandler Completion;

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => dataSource = fd.Path;

        public void SetVolume(float leftVolume, float rightVolume)
        {
        }

        /// <summary>
        /// Prepared is raised at once, within this call, where Android raises it later; no player
        /// state is kept, so Start works even unprepared.
        /// </summary>
        public void PrepareAsync() => Prepared?.Invoke(this, EventArgs.Empty);

        public void Start()
        {
            lock (Playing)
            {
                if (!Playing.Contains(this))
                {
                    Playing.Add(this);
                }
            }
            lock (StandIn.Phone.MediaPlayed)
            {
                StandIn.Phone.MediaPlayed.Add(dataSource);
            }
        }

        public void Pause()
        {
        }

        public void Stop() => Halt();

        public void Reset() => Halt();

        void Halt()
        {
            lock (Playing)
            {
                Playing.Remove(this);
            }
        }

        internal void Complete()
        {
            Halt();
            Completion?.Invoke(this, EventArgs.Empty);
        }
    }
}
