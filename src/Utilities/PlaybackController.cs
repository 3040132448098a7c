using System;
using Windows.Media.Core;
using Windows.Media.Playback;

namespace RadiApp.Utilities;

/// <summary>
/// Owns the program's one MediaPlayer, made on the first Play so that nothing of WinRT is
/// created at start-up.
/// </summary>
internal class PlaybackController
{
    private MediaPlayer? player;

    private Uri? openUri;

    /// <summary>
    /// Opens and plays the link; a link that is already open is left alone, so the reconnect
    /// timer's ticks do not restart the sound.
    /// </summary>
    public void Play(Uri uri)
    {
        if (uri.Equals(this.openUri))
        {
            return;
        }

        if (this.player == null)
        {
            this.player = new MediaPlayer();
            this.player.MediaFailed += this.OnMediaFailed;
        }

        this.openUri = uri;
        this.player.Source = MediaSource.CreateFromUri(uri);
        this.player.Play();
    }

    public void Stop()
    {
        if (this.player == null)
        {
            return;
        }

        this.player.Pause();
        this.player.Source = null;
        this.openUri = null;
    }

    /// <summary>
    /// A failed link is forgotten, so the next tick opens it again.
    /// </summary>
    private void OnMediaFailed(MediaPlayer sender, MediaPlayerFailedEventArgs args)
    {
        this.openUri = null;
    }
}
