/*
 * Contract for audio playback with or without a file path, pausing, and a finished event.
 */
using System;

namespace seldeDor.DependencyServices
{
    public interface IAudioManager
    {
        void Play(string pathToAudioFile);

        void Play();

        void Pause();

        event EventHandler FinishedPlaying;
    }
}
