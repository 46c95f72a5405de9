/*
 * Defines the player state numbering and the base back end whose Call_ methods carry commands from
 * the player to the native side and whose Receive_ and Recieve_ methods carry the native side's
 * string messages back. A back end keeps the last reported state in m_CurrentState and the texture
 * the native side draws into in m_VideoTexture, and passes changes on through SetStateHandler and
 * UpdateTextureHandler. Call_Update is the per-frame hook; in AndroidVideoPlugin it is where a
 * pending frame reaches UpdateTextureHandler.
 */
using System;
using UnityEngine;

namespace ValroLin.Services.Video
{
    /// <summary>
    /// Numbered like VideoState, so one number casts into both.
    /// </summary>
    public enum MEDIAPLAYER_STATE { IDEL = 1, PREPARING = 2, BUFFERING = 3, READY = 4, ENDED = 5, ERROR = 6 }

    /// <summary>
    /// Base of the platform back ends VideoPlayer drives. A call a platform does not override does
    /// nothing and answers zero. Positions and durations are in milliseconds.
    /// </summary>
    public abstract class BaseVideoPlugin
    {
        /// <summary>
        /// Written by Recieve_OnState and Recieve_OnError in a back end, reset by Call_UnLoad, and
        /// returned by Call_GetStatus.
        /// </summary>
        protected MEDIAPLAYER_STATE m_CurrentState;
        protected Texture2D m_VideoTexture;
        /// <summary>
        /// Null here; AndroidVideoPlugin assigns both handlers in its constructor and checks each
        /// for null before every call.
        /// </summary>
        protected Action<VideoState> SetStateHandler;
        protected Action<Texture2D> UpdateTextureHandler;

        public virtual void Call_Update() { }
        /// <summary>
        /// AndroidVideoPlugin calls this base after its native Destroy, so the texture reference is
        /// dropped as well.
        /// </summary>
        public virtual void Call_Destroy() { m_VideoTexture = null; }
        /// <summary>
        /// Returning to IDEL makes the READY checks in AndroidVideoPlugin fail, so no frame is
        /// handed on and Call_IsPlaying answers false after unloading.
        /// </summary>
        public virtual void Call_UnLoad() { m_CurrentState = MEDIAPLAYER_STATE.IDEL; }
        public virtual bool Call_Load(string strFileName, int iSeek) { return false; }
        protected virtual void Call_UpdateVideoTexture() { }
        public virtual void Call_SetVolume(float fVolume) { }
        public virtual void Call_SetSeekPosition(int iSeek) { }
        public virtual int Call_GetSeekPosition() { return 0; }
        public virtual void Call_Play(int iSeek) { }
        public virtual void Call_Reset() { }
        public virtual void Call_Stop() { }
        public virtual void Call_Resume() { }
        public virtual void Call_Pause() { }
        public virtual int Call_GetTrackCount() { return 0; }
        public virtual string Call_GetTrackFormatId() { return null; }
        public virtual void Call_SetTrack(int i) { }
        public virtual int Call_GetVideoWidth() { return 0; }
        public virtual int Call_GetVideoHeight() { return 0; }
        protected virtual bool Call_IsUpdateFrame() { return false; }
        public virtual bool Call_IsPlaying() { return false; }
        protected virtual void Call_SetUnityTexture(int iTextureID) { }
        protected virtual void Call_SetWindowSize() { }
        protected virtual void Call_SetLooping(bool bLoop) { }
        protected virtual void Call_SetRockchip(bool bValue) { }
        public virtual int Call_GetDuration() { return 0; }
        public virtual int Call_GetCurrentSeekPercent() { return 0; }
        public virtual int Call_GetError() { return 0; }
        protected virtual int Call_GetMediaInfo() { return 0; }
        protected virtual void Call_SetSplitOBB(bool bValue, string strOBBName) { }
        protected virtual void Call_SetCacheDirectory(string dir) { }
        protected virtual void Call_SetUnityActivity(string objName) { }
        /// <summary>
        /// Unlike the other calls here, this answers the stored state rather than zero.
        /// </summary>
        protected virtual MEDIAPLAYER_STATE Call_GetStatus() { return m_CurrentState; }

        // Messages the native side sends to the VideoPlayer object, forwarded here.
        public virtual void Receive_OnFrameAvailable(string s) { }
        public virtual void Recieve_OnState(string state) { }
        public virtual void Recieve_OnError(string error) { }
        public virtual void Recieve_OnVideoSize(string size) { }
    }
}
