using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValroLin.Services.Video
{
    /// <summary>
    /// Defines an object to control and display media 
    /// states during media playback.
    /// </summary>
    public interface IVideoControl
    {
        /// <summary>
        /// Handlers are assigned by the owner; the control fires them when the matching button is
        /// used.
        /// </summary>
        Action PlayHandler { get; set; }
        Action PauseHandler { get; set; }
        Action ReplayHandler { get; set; }
        Action StopHandler { get; set; }
        Action ForwardHandler { get; set; }
        Action BackwardHandler { get; set; }

        float CurrentTime { get; set; }
        float CurrentBuffer { get; set; }

        /// <summary>
        /// Duration is set separately from CurrentTime, so set it before updating progress.
        /// </summary>
        void SetDuration(float d);

        void SetVisible(bool isVisible);
        void SetPlayingState(bool playing);

        void SetTitle(string title);
        void SetBuffering(bool isBuffering);
    }

    /// <summary>
    /// Numbering starts at 1, so a zero-initialized field holds a value outside these names.
    /// </summary>
    public enum VideoState { Idle = 1, Preparing=2, Buffering=3, Ready=4, Ended=5, Error=6 }

    /// <summary>
    /// Defines an object that is able to display video playback.
    /// </summary>
    public interface IVideoScreen
    {
        void UpdateTexture(Texture2D tex);
        void FlipUV();
    }

    /// <summary>
    /// No access modifier on a top-level enum makes it internal to this assembly.
    /// </summary>
    enum NativeVideoPlayerState
    {
        Initialized,
        GraphCreated,
        VideoLoaded,
        VideoPlaying,
        VideoPaused,
        VideoCompleted
    }
}
