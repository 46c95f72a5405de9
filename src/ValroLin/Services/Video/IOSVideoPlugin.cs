/*
 * Drives a native video player linked into the app through "__Internal" imports, behind the
 * BaseVideoPlugin interface. The constructor creates one native instance, and its id is passed to
 * every extern call. Call_Update, run each frame by the owner, pulls the current frame into an
 * external Texture2D. It then polls for the end of playback and for media info codes, and moves
 * the state between PREPARING, READY, BUFFERING and ENDED. State changes go out through
 * SetStateHandler, and frames go out through UpdateTextureHandler only in READY. Positions and
 * durations are milliseconds at this interface and seconds at the native one.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;


namespace ValroLin.Services.Video
{
    public class IOSVideoPlugin : BaseVideoPlugin
    {
        // For Video Extents
        [DllImport("__Internal")]
        private static extern int VideoPlayerPluginGetMediaInfo(int iID);

        [DllImport("__Internal")]
        private static extern int VideoPlayerPluginCreateInstance();

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginDestroyInstance(int iID);


        [DllImport("__Internal")]
        private static extern bool VideoPlayerPluginCanOutputToTexture(string videoURL);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginSetLoop(int iID, bool bLoop);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginSetVolume(int iID, float fVolume);


        [DllImport("__Internal")]
        private static extern bool VideoPlayerPluginPlayerReady(int iID);

        [DllImport("__Internal")]
        private static extern float VideoPlayerPluginDurationSeconds(int iID);
        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginExtents(int iID, ref int width, ref int height);

        [DllImport("__Internal")]
        private static extern IntPtr VideoPlayerPluginCurFrameTexture(int iID);


        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginLoadVideo(int iID, string videoURL);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginPlayVideo(int iID);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginPauseVideo(int iID);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginResumeVideo(int iID);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginRewindVideo(int iID);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginSeekToVideo(int iID, float time);

        [DllImport("__Internal")]
        private static extern float VideoPlayerPluginCurTimeSeconds(int iID);

        [DllImport("__Internal")]
        private static extern bool VideoPlayerPluginIsPlaying(int iID);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginStopVideo(int iID);

        [DllImport("__Internal")]
        private static extern bool VideoPlayerPluginFinish(int iID);

        [DllImport("__Internal")]
        private static extern void VideoPlayerPluginSetTexture(int iID, int iTextureID);

        [DllImport("__Internal")]
        private static extern int VideoPlayerPluginGetCurrentSeekPercentage(int iID);

        /// <summary>
        /// Media info codes compared with the value the native side returns; a code without a name
        /// here still counts as a change but moves no state.
        /// </summary>
        public enum MEDIAPLAYER_INFO
        {
            MEDIA_INFO_UNKNOWN = 1,
            MEDIA_INFO_VIDEO_TRACK_LAGGING = 700,
            MEDIA_INFO_VIDEO_RENDERING_START = 3,
            MEDIA_INFO_BUFFERING_START = 701,
            MEDIA_INFO_BUFFERING_END = 702,
            MEDIA_INFO_BAD_INTERLEAVING = 800,
            MEDIA_INFO_NOT_SEEKABLE = 801,
            MEDIA_INFO_METADATA_UPDATE = 802,
            MEDIA_INFO_UNSUPPORTED_SUBTITLE = 901,
            MEDIA_INFO_SUBTITLE_TIMED_OUT = 902,
        };

        private TextureFormat videoTextureFormat = TextureFormat.BGRA32;

        /// <summary>
        /// Wraps the native frame; it is created on the first valid frame of each load and dropped
        /// by Call_Load and Call_Destroy.
        /// </summary>
        private Texture2D _videoTexture = null;


        /// <summary>
        /// Native instance id; -1 until the constructor creates the instance, and again after
        /// Call_Destroy.
        /// </summary>
        private int m_iID = -1;

        /// <summary>
        /// Starts at 0, which has no name, so the first code the native side reports is treated as
        /// a change.
        /// </summary>
        private MEDIAPLAYER_INFO m_CurrentMediaInfo;

        bool IsPaused { get; set; }

        public IOSVideoPlugin(string objName, string cachePath, Action<Texture2D> UpdateTextureHandler, Action<VideoState> SetStateHandler)
        {
            Debug.logger.Log("INITIALIZE IOS PLUGIN");
            m_CurrentState = MEDIAPLAYER_STATE.IDEL;
            // Creates the native instance and stores its id; objName is not passed to the native
            // side.
            Call_SetUnityActivity(objName);

            this.SetStateHandler = SetStateHandler;
            this.UpdateTextureHandler = UpdateTextureHandler;
        }

        public override void Call_Update()
        {

            // Texture is pulled, before the status poll, in every state but idle, buffering and a
            // finished video: a valid frame is what makes the state READY after a load or replay.
            if (m_CurrentState != MEDIAPLAYER_STATE.IDEL && m_CurrentState != MEDIAPLAYER_STATE.BUFFERING && !VideoPlayerPluginFinish(m_iID))
            {
                Call_UpdateVideoTexture();
            }
            // Call_GetStatus only ever returns ENDED or the current state, so this moves to ENDED
            // once the native side reports that playback has finished.
            if (m_CurrentState != Call_GetStatus())
            {
                SetState(Call_GetStatus());
            }

            int iMediaInfoChanged = Call_GetMediaInfo();
            if (m_CurrentMediaInfo != (MEDIAPLAYER_INFO)iMediaInfoChanged)
            {
                m_CurrentMediaInfo = (MEDIAPLAYER_INFO)iMediaInfoChanged;
                // Buffering start switches to BUFFERING, which stops the texture pull in
                // Call_Update; buffering end goes back to READY.
                if (m_CurrentMediaInfo == MEDIAPLAYER_INFO.MEDIA_INFO_BUFFERING_START)
                {
                    SetState(MEDIAPLAYER_STATE.BUFFERING);
                }
                else if (m_CurrentMediaInfo == MEDIAPLAYER_INFO.MEDIA_INFO_BUFFERING_END)
                {
                    SetState(MEDIAPLAYER_STATE.READY);
                }
            }
        }

        /// <summary>
        /// The handler fires only on a real change, and the state is cast to VideoState by number,
        /// so the two enums' values must line up.
        /// </summary>
        private void SetState(MEDIAPLAYER_STATE state)
        {
            if (m_CurrentState != state)
            {
                m_CurrentState = state;
                if (SetStateHandler != null)
                    SetStateHandler((VideoState)m_CurrentState);
            }
        }


        public bool ready { get { return VideoPlayerPluginPlayerReady(m_iID); } }
        public float duration { get { return VideoPlayerPluginDurationSeconds(m_iID); } }
        public float currentTime { get { return VideoPlayerPluginCurTimeSeconds(m_iID); } }
        public bool isPlaying { get { return VideoPlayerPluginIsPlaying(m_iID); } }
        public Vector2 videoSize
        {
            get
            {
                int width = 0, height = 0;
                VideoPlayerPluginExtents(m_iID, ref width, ref height);
                return new Vector2(width, height);
            }
        }


        public Texture2D videoTexture
        {
            get
            {
                // Before the native player reports ready, no frame pointer is requested and the
                // black texture is returned instead.
                IntPtr texturePtr = ready ? VideoPlayerPluginCurFrameTexture(m_iID) : new IntPtr(0);
                if (texturePtr != System.IntPtr.Zero)
                {
                    // Reading a valid frame is what marks the player READY after PREPARING, so
                    // this getter changes state as a side effect.
                    SetState(MEDIAPLAYER_STATE.READY);
                    if (_videoTexture == null)
                    {
                        // Size is read from the native extents once per load; later frames only
                        // rebind the pointer.
                        _videoTexture = Texture2D.CreateExternalTexture((int)videoSize.x, (int)videoSize.y, videoTextureFormat, false, false, texturePtr);
                        _videoTexture.filterMode = FilterMode.Bilinear;
                        _videoTexture.wrapMode = TextureWrapMode.Repeat;
                    }
                    _videoTexture.UpdateExternalTexture(texturePtr);
                }
                else
                {
                    return Texture2D.blackTexture;
                }

                return _videoTexture;
            }
        }


        public override void Call_Destroy()
        {
            // The native instance is destroyed before the texture that wraps its frames.
            VideoPlayerPluginDestroyInstance(m_iID);
            if (_videoTexture != null)
            {
                GameObject.Destroy(_videoTexture);
            }
            _videoTexture = null;

            m_iID = -1;

            base.Call_Destroy();
        }

        public override void Call_UnLoad()
        {
            VideoPlayerPluginStopVideo(m_iID);
            base.Call_UnLoad();

        }

        public override bool Call_Load(string strFileName, int iSeek)
        {
            // The old texture is dropped so that the next video's first frame builds a new one at
            // that video's size.
            if (_videoTexture != null)
            {
                GameObject.Destroy(_videoTexture);
            }

            _videoTexture = null;

            // Unsupported sources are not loaded, and the method returns false.
            bool canOutput = VideoPlayerPluginCanOutputToTexture(strFileName);
            if (canOutput)
            {
                VideoPlayerPluginLoadVideo(m_iID, strFileName);
                // PREPARING keeps Call_Update pulling frames until the first one arrives and flips
                // the state to READY.
                SetState(MEDIAPLAYER_STATE.PREPARING);
            }

            return canOutput;
        }

        protected override void Call_UpdateVideoTexture()
        {
            m_VideoTexture = videoTexture;

            // Frames are stored in every pulled state but handed on only in READY, so no black
            // texture from PREPARING reaches the screen.
            if (m_CurrentState == MEDIAPLAYER_STATE.READY)
            {
                if (UpdateTextureHandler != null)
                    UpdateTextureHandler(m_VideoTexture);
            }

        }

        public override void Call_SetVolume(float fVolume)
        {
            VideoPlayerPluginSetVolume(m_iID, fVolume);
        }

        public override void Call_SetSeekPosition(int iSeek)
        {
            // Milliseconds to seconds; for example 90500 becomes 90.5.
            float time = (float)iSeek / 1000.0f;
            VideoPlayerPluginSeekToVideo(m_iID, time);
        }

        public override int Call_GetSeekPosition()
        {
            float time = VideoPlayerPluginCurTimeSeconds(m_iID);
            // Truncates; for example 12.3456 s gives 12345 ms.
            return (int)(time * 1000.0f);
        }

        public override void Call_Play(int iSeek)
        {
            float time = (float)iSeek / 1000.0f;
            // While playing, this only seeks. When stopped or paused in READY, it plays from the
            // current position without seeking. From any other state it seeks to iSeek and then
            // plays.
            if (isPlaying)
            {
                VideoPlayerPluginSeekToVideo(m_iID, time);
            }
            else
            {
                if (m_CurrentState != MEDIAPLAYER_STATE.READY)
                {
                    VideoPlayerPluginSeekToVideo(m_iID, time);
                }

                VideoPlayerPluginPlayVideo(m_iID);
            }
        }

        public override void Call_Stop()
        {

            VideoPlayerPluginStopVideo(m_iID);
        }

        public override void Call_Pause()
        {
            VideoPlayerPluginPauseVideo(m_iID);

            this.IsPaused = true;
        }

        public override void Call_Resume()
        {
            VideoPlayerPluginResumeVideo(m_iID);
            this.IsPaused = false;
        }

        public override int Call_GetVideoWidth()
        {
            return (int)videoSize.x;
        }

        public override int Call_GetVideoHeight()
        {
            return (int)videoSize.y;
        }

        public override bool Call_IsPlaying()
        {
            // Reports false while buffering or preparing, even if the native player says it is
            // playing.
            return m_CurrentState == MEDIAPLAYER_STATE.READY && isPlaying;
        }

        protected override void Call_SetUnityTexture(int iTextureID)
        {
            VideoPlayerPluginSetTexture(m_iID, iTextureID);
        }

        protected override void Call_SetLooping(bool bLoop)
        {
            VideoPlayerPluginSetLoop(m_iID, bLoop);
        }

        public override int Call_GetDuration()
        {
            // Native seconds to whole milliseconds, truncated.
            return (int)(duration * 1000.0f);
        }

        public override int Call_GetCurrentSeekPercent()
        {
            return VideoPlayerPluginGetCurrentSeekPercentage(m_iID);
        }

        protected override int Call_GetMediaInfo()
        {
            return VideoPlayerPluginGetMediaInfo(m_iID);
        }

        protected override void Call_SetUnityActivity(string objName)
        {
            m_iID = VideoPlayerPluginCreateInstance();
        }

        protected override MEDIAPLAYER_STATE Call_GetStatus()
        {
            // Only the end of playback is detected here; the other states come from frame
            // availability and media info in Call_Update.
            if (VideoPlayerPluginFinish(m_iID))
            {
                return MEDIAPLAYER_STATE.ENDED;
            }



            return m_CurrentState;
        }
    }
}
