/*
 * Adapts a native Windows video library, called through P/Invoke, to the shared video plugin
 * interface. Call_Load asks the library to open a URL, parses the returned width-by-height string,
 * creates a matching Unity texture and passes its native pointer to the library before reporting
 * Ready. Each Call_Update then issues a plugin render event while the native player reports
 * playing, so the library's render callback runs on Unity's render thread. State and error strings
 * received from outside become VideoState values for the state handler, while many other interface
 * members only log or return fixed values.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

namespace ValroLin.Services.Video
{
    internal class WindowsVideoPlugin : BaseVideoPlugin
    {
        [DllImport("WindowsNativeVideoPlugin")]
        public static extern void SetGotFrameFunction(IntPtr fp);

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern IntPtr GetRenderEventFunc();

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern void SetVideoTexture(IntPtr texturePtr);

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern IntPtr LoadVideoFromUrl(string url);

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern void CueVideo();

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern void PlayVideo();

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern void PauseVideo();
		
		[DllImport("WindowsNativeVideoPlugin")]
        private static extern void StopVideo();

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern int GetVideoPlayerState();

        [DllImport("WindowsNativeVideoPlugin")]
        private static extern void Shutdown();

        public string VideoUrl;

        /// <summary>
        /// Defaults until Call_Load overwrites both with the parsed size;
        /// CreateTextureAndPassToPlugin sizes the texture from these fields.
        /// </summary>
        public int VideoWidth = 1920;
        public int VideoHeight = 1080;
  

        /// <summary>
        /// Starts at -1, which differs from the 4 that Call_GetIntStatus returns, so the first
        /// Call_Update stores that value.
        /// </summary>
        int lastState = -1;

        /// <summary>
        /// Either handler may be null; every use below checks it before calling.
        /// </summary>
        public WindowsVideoPlugin(Action<Texture2D> UpdateTextureHandler, Action<VideoState> SetStateHandler)
        {
            this.SetStateHandler = SetStateHandler;
            this.UpdateTextureHandler = UpdateTextureHandler;
        }


        /// <summary>
        /// Must run after VideoWidth and VideoHeight are set; consumers receive the new texture
        /// before the native side gets its pointer.
        /// </summary>
        private void CreateTextureAndPassToPlugin()
        {
            // The texture of a previous load is released before the next one replaces it.
            if (m_VideoTexture != null)
                GameObject.Destroy(m_VideoTexture);
            // Sized from the current fields, e.g. a load reporting 1280x720 yields a 1280x720
            // ARGB32 texture without mipmaps.
            m_VideoTexture = new Texture2D(VideoWidth, VideoHeight, TextureFormat.ARGB32, false);
            m_VideoTexture.filterMode = FilterMode.Bilinear;
            m_VideoTexture.wrapMode = TextureWrapMode.Clamp;

            if (UpdateTextureHandler != null)
                UpdateTextureHandler(m_VideoTexture);

            // The native handle lets the library write into the texture's graphics resource
            // directly.
            SetVideoTexture(m_VideoTexture.GetNativeTexturePtr());
        }

        public override void Call_Destroy()
        {
            base.Call_Destroy();
        }

        /// <summary>
        /// Unloading only pauses the native player; no texture or native resource is released here.
        /// </summary>
        public override void Call_UnLoad()
        {
            PauseVideo();
        }

        public override bool Call_Load(string strFileName, int iSeek)
        {
            Debug.Log("Windows Video Plugin : Call_Load");
            // The native call returns a pointer to an ANSI string such as "1280x720", which splits
            // on 'x' into 1280 and 720; a string without 'x' or with non-numeric parts throws
            // instead of returning false.
            IntPtr sizePtr = LoadVideoFromUrl(strFileName);
            String size = Marshal.PtrToStringAnsi(sizePtr);

            string[] dimension = size.Split('x');
            int width = Convert.ToInt32(dimension[0]);
            int height = Convert.ToInt32(dimension[1]);

            VideoWidth = width;
            VideoHeight = height;
            // The parsed size is stored even when it fails this check; on failure no texture is
            // made and no state is reported.
            if (VideoWidth > 0 && VideoHeight > 0)
            {
                Debug.Log(string.Format("WIDTH: {0} X Height: {1}", VideoWidth, VideoHeight));
                CreateTextureAndPassToPlugin();
                if (SetStateHandler != null)
                    SetStateHandler(VideoState.Ready);
                return true;
            }
            else
            {
                Debug.Log("**** 0x0 dimension error ****");
                return false;
            }

                
        }

        protected override void Call_UpdateVideoTexture()
        {
            Debug.Log("Windows Video Plugin : Call_UpadateVideoTexture");
        }

        public override void Call_SetVolume(float fVolume)
        {
        }

        public override void Call_SetSeekPosition(int iSeek)
        {
        }

        public override int Call_GetSeekPosition()
        {
            return 0;
        }
        
        
        /// <summary>
        /// iSeek is not used; playback starts through PlayVideo alone, the same call Call_Resume
        /// makes.
        /// </summary>
        public override void Call_Play(int iSeek)
        {
            Debug.Log("Windows Video Plugin : Call_Play");
            PlayVideo();
        }

        public override void Call_Reset()
        {
            Debug.Log("Windows Video Plugin : Call_Reset");
        }

        /// <summary>
        /// Ended is reported right after the native stop, without waiting for a native state
        /// callback.
        /// </summary>
        public override void Call_Stop()
        {
            Debug.Log("Windows Video Plugin : Call_Stop");
            StopVideo();
            if (SetStateHandler != null)
                SetStateHandler(VideoState.Ended);
        }

        public override void Call_Resume()
        {
            Debug.Log("Windows Video Plugin : Call_Resume");
            PlayVideo();
        }

        public override void Call_Pause()
        {
            Debug.Log("Windows Video Plugin : Call_Pause");
            PauseVideo();
        }

        public override int Call_GetTrackCount()
        {
            Debug.Log("Windows Video Plugin : Call_GetTrackCount");
            return 1;
        }

        public override string Call_GetTrackFormatId()
        {
            Debug.Log("Windows Video Plugin : Call_GetTrackFormatId");
            return "0";
        }

        public override void Call_SetTrack(int i)
        {
            Debug.Log("Windows Video Plugin : Call_SetTrack");
        }

        /// <summary>
        /// Returns a fixed 1920, not the width parsed by Call_Load; Call_GetVideoHeight likewise
        /// returns a fixed 1080.
        /// </summary>
        public override int Call_GetVideoWidth()
        {
            Debug.Log("Windows Video Plugin : Call_GetVideoWidth");
            return 1920;
        }

        public override int Call_GetVideoHeight()
        {
            Debug.Log("Windows Video Plugin : Call_GetVideoHeight");
            return 1080;
        }

        protected override bool Call_IsUpdateFrame()
        {
            Debug.Log("Windows Video Plugin : Call_IsUpdateFrame");
            return false;
        }
        /// <summary>
        /// Queries the native player on each call; any state other than VideoPlaying counts as not
        /// playing.
        /// </summary>
        public override bool Call_IsPlaying()
        {
            NativeVideoPlayerState state = (NativeVideoPlayerState)GetVideoPlayerState();
            if (state == NativeVideoPlayerState.VideoPlaying)
                return true;
            return false;
        }

        protected override void Call_SetUnityTexture(int iTextureID)
        {
            Debug.Log("Windows Video Plugin : Call_SetUnityTexture");
        }

        protected override void Call_SetWindowSize()
        {
        }

        protected override void Call_SetLooping(bool bLoop)
        {
            Debug.Log("Windows Video Plugin : Call_SetLooping");
        }
        
        protected override void Call_SetRockchip(bool bValue)
        {
        }

        public override int Call_GetDuration()
        {
            Debug.Log("Windows Video Plugin : Call_GetDuration");
            return 0;
        }

        public override int Call_GetCurrentSeekPercent()
        {
            return 0;
        }

        public override int Call_GetError()
        {
            return 0;
        }

        protected override int Call_GetMediaInfo()
        {
            return 0;
        }

        protected override void Call_SetSplitOBB(bool bValue, string strOBBName)
        {
        }

        protected override void Call_SetCacheDirectory(string dir)
        {
        }

        protected override void Call_SetUnityActivity(string objName)
        {
        }

        protected override MEDIAPLAYER_STATE Call_GetStatus()
        {
            Debug.Log("Windows Video Plugin : Call_GetStatus");
            return MEDIAPLAYER_STATE.READY;
        }
        /// <summary>
        /// Returns a constant 4; in this class it is read only by the change check in Call_Update.
        /// </summary>
        protected int Call_GetIntStatus()
        {
            return 4;
        }
        public override void Receive_OnFrameAvailable(string s)
        {
            Debug.Log("Windows Video Plugin : Receive_OnFrameAvailable");
        }


        /// <summary>
        /// Expects a decimal integer string; the same number is cast to both MEDIAPLAYER_STATE and
        /// VideoState, so the handler sees the matching state only where the two enums share
        /// numbering, and int.Parse throws on non-numeric input.
        /// </summary>
        public override void Recieve_OnState(string state)
        {
            Debug.Log("Windows Video Plugin : Recieve_OnState" + state);
            int num = int.Parse(state);
            this.m_CurrentState = (MEDIAPLAYER_STATE)num;

            if (this.SetStateHandler != null)
                this.SetStateHandler((VideoState)num);
        }

        /// <summary>
        /// The handler gets Error before the message is logged.
        /// </summary>
        public override void Recieve_OnError(string error)
        {
            if (this.SetStateHandler != null)
                this.SetStateHandler(VideoState.Error);

            Debug.Log(error);
        }

        /// <summary>
        /// Because Call_GetIntStatus is constant, lastState changes only on the first call; the
        /// render event with id 1 is issued on each call while the native player is playing.
        /// </summary>
        public override void Call_Update()
        {
            if (lastState != Call_GetIntStatus())
            {
                lastState = Call_GetIntStatus();
            }
            if (Call_IsPlaying())
                GL.IssuePluginEvent(GetRenderEventFunc(), 1);
        }

        public override void Recieve_OnVideoSize(string size)
        {
            Debug.Log("Windows Video Plugin : Recieve_OnVideoSize" + size);
        }
    }

}
