/*
 * Plays audio files from the Android app assets through one MediaPlayer that is created on first
 * use and then reused. Play(path) stops what is playing, opens the asset, resets the player and
 * loads the new source, then prepares it asynchronously. The Prepared handler starts playback and
 * subscribes to Completion, which is forwarded as FinishedPlaying. Pause() and Play() act on the
 * current player and do nothing until Play(path) has created one.
 */
using seldeDor.DependencyServices;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(seldeDor.Droid.DependencyServices.AudioManager_Android))]

namespace seldeDor.Droid.DependencyServices
{
  public class AudioManager_Android : IAudioManager
  {
    public event EventHandler FinishedPlaying;
    public void Pause()
    {
      this.mediaPlayer?.Pause();
    }
    public void Play(string pathToAudioFile)
    {
      if(this.mediaPlayer != null)
      {
        // Completion is detached before stopping so the interrupted track raises no
        // FinishedPlaying; the Prepared handler attaches it again for the new track.
        mediaPlayer.Completion -= this.MediaPlayer_Completion;
        mediaPlayer.Stop();
      }

      global::Android.Content.Res.AssetFileDescriptor assetFileDescriptor = null;

      try
      {
        assetFileDescriptor = global::Android.App.Application.Context.Assets.OpenFd(pathToAudioFile);
      }
      catch (Exception e)
      {
        // A missing asset is only logged. The descriptor stays null, so the old track has been
        // stopped and nothing new plays.
        seldeDor.ErrorManagment.ZalnolixTemplate_Logger.Log(seldeDor.ErrorManagment.LogLevel.ErrorLog, this + " " + e);
      }

      if (assetFileDescriptor != null)
      {
        if (this.mediaPlayer == null)
        {
          this.mediaPlayer = new global::Android.Media.MediaPlayer();
          this.mediaPlayer.Prepared += (sender, args) =>
          {
            this.mediaPlayer.Start();
            this.mediaPlayer.Completion += this.MediaPlayer_Completion;
          };
        }

        // Reset returns a reused player to the idle state, which SetDataSource requires.
        this.mediaPlayer.Reset();
        this.mediaPlayer.SetVolume(1.0f, 1.0f);
        this.mediaPlayer.SetDataSource(assetFileDescriptor.FileDescriptor, assetFileDescriptor.StartOffset, assetFileDescriptor.Length);
        assetFileDescriptor.Close();
        this.mediaPlayer.PrepareAsync();
      }
    }
    public void Play()
    {
      this.mediaPlayer?.Start();
    }

    private void MediaPlayer_Completion(object sender, EventArgs e)
    {
      FinishedPlaying?.Invoke(sender, e);
    }
    private global::Android.Media.MediaPlayer mediaPlayer;
  }
}
