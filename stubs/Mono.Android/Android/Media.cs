// Stand-in for Mono.Android's Android.Media.MediaPlayer: no sound. It keeps its source and
// state, reports Prepared, records what was started (StandIn.Phone.MediaPlayed) and reports
// Completion when the phone says the clip ended (StandIn.Phone.FinishMedia).
using System;
using System.Collections.Generic;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        internal static readonly List<MediaPlayer> Playing = new List<MediaPlayer>();

        public event EventHandler Prepared;

        public event EventHandler Completion;

        /// <summary>The file the player was given (stand-in record).</summary>
        public string DataSource { get; private set; }

        public bool IsPlaying { get; private set; }

        public float LeftVolume { get; private set; } = 1;

        public float RightVolume { get; private set; } = 1;

        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length)
        {
            if (DataSource != null)
            {
                throw new InvalidOperationException("setDataSource called in state other than idle");
            }
            DataSource = fd.Path;
        }

        public void SetVolume(float leftVolume, float rightVolume)
        {
            LeftVolume = leftVolume;
            RightVolume = rightVolume;
        }

        public void PrepareAsync()
        {
            if (DataSource == null)
            {
                throw new InvalidOperationException("prepareAsync called in state idle");
            }
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            IsPlaying = true;
            lock (Playing)
            {
                if (!Playing.Contains(this))
                {
                    Playing.Add(this);
                }
            }
            lock (StandIn.Phone.MediaPlayed)
            {
                StandIn.Phone.MediaPlayed.Add(DataSource);
            }
        }

        public void Pause() => IsPlaying = false;

        public void Stop() => Halt();

        public void Reset()
        {
            Halt();
            DataSource = null;
        }

        void Halt()
        {
            IsPlaying = false;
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
