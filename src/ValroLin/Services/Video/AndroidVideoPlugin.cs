using System;
using UnityEngine;

namespace ValroLin.Services.Video
{
    /// <summary>
    /// Android back end: drives the Java media player plugin, which draws into the texture handed
    /// to it and reports to the object named objName by messages (state as its number, size as
    /// "WIDTHxHEIGHT", each new frame, errors), delivered while it updates each frame.
    /// </summary>
    public class AndroidVideoPlugin : BaseVideoPlugin
    {
        public const string JAVA_CLASS = "com.valrolin.video.MediaPlayerPlugin";

        private AndroidJavaObject m_Java;
        private bool m_FrameAvailable;

        public AndroidVideoPlugin(string objName, string cachePath, Action<Texture2D> UpdateTextureHandler, Action<VideoState> SetStateHandler)
        {
            m_CurrentState = MEDIAPLAYER_STATE.IDEL;
            this.SetStateHandler = SetStateHandler;
            this.UpdateTextureHandler = UpdateTextureHandler;
            Call_SetUnityActivity(objName);
            Call_SetCacheDirectory(cachePath);
        }

        public override void Call_Update()
        {
            Call_UpdateVideoTexture();
        }

        protected override void Call_UpdateVideoTexture()
        {
            m_Java.Call("UpdateVideoTexture");
            // A frame is handed on only while READY, so nothing reaches a screen after unloading.
            if (m_FrameAvailable && m_CurrentState == MEDIAPLAYER_STATE.READY && UpdateTextureHandler != null)
                UpdateTextureHandler(m_VideoTexture);
            m_FrameAvailable = false;
        }

        public override bool Call_Load(string strFileName, int iSeek) { return m_Java.Call<bool>("Load", strFileName, iSeek); }
        public override void Call_UnLoad() { m_Java.Call("UnLoad"); base.Call_UnLoad(); }
        public override void Call_Destroy() { m_Java.Call("Destroy"); base.Call_Destroy(); }
        public override void Call_Play(int iSeek) { m_Java.Call("Play", iSeek); }
        public override void Call_Pause() { m_Java.Call("Pause"); }
        public override void Call_Resume() { m_Java.Call("Resume"); }
        public override void Call_Stop() { m_Java.Call("Stop"); }
        public override void Call_SetSeekPosition(int iSeek) { m_Java.Call("SetSeekPosition", iSeek); }
        public override int Call_GetSeekPosition() { return m_Java.Call<int>("GetSeekPosition"); }
        public override int Call_GetDuration() { return m_Java.Call<int>("GetDuration"); }
        public override int Call_GetCurrentSeekPercent() { return m_Java.Call<int>("GetCurrentSeekPercent"); }
        public override bool Call_IsPlaying() { return m_CurrentState == MEDIAPLAYER_STATE.READY && m_Java.Call<bool>("IsPlaying"); }
        protected override void Call_SetUnityTexture(int iTextureID) { m_Java.Call("SetUnityTexture", iTextureID); }
        protected override void Call_SetCacheDirectory(string dir) { m_Java.Call("SetCacheDirectory", dir); }
        protected override void Call_SetUnityActivity(string objName) { m_Java = new AndroidJavaObject(JAVA_CLASS, objName); }

        public override void Receive_OnFrameAvailable(string s)
        {
            m_FrameAvailable = true;
        }

        public override void Recieve_OnState(string state)
        {
            m_CurrentState = (MEDIAPLAYER_STATE)int.Parse(state);
            if (SetStateHandler != null)
                SetStateHandler((VideoState)m_CurrentState);
        }

        public override void Recieve_OnError(string error)
        {
            Debug.Log(error);
            m_CurrentState = MEDIAPLAYER_STATE.ERROR;
            if (SetStateHandler != null)
                SetStateHandler(VideoState.Error);
        }

        public override void Recieve_OnVideoSize(string size)
        {
            // The texture is made at the video's size and its id given to the Java side to draw into.
            string[] dimension = size.Split('x');
            m_VideoTexture = new Texture2D(int.Parse(dimension[0]), int.Parse(dimension[1]), TextureFormat.RGBA32, false);
            Call_SetUnityTexture(m_VideoTexture.GetNativeTexturePtr().ToInt32());
        }
    }
}
