// Stands in for the Android media player native plugin (the Java object AndroidVideoPlugin drives
// through AndroidJavaObject) and the device's media player behind it. It loads the URL for real
// (HttpClient, or the file of that name in its cache directory), goes Preparing then Ready,
// advances the position by engine time while playing and ends at the duration (read from an MP4's
// mvhd box, else 10 s). Like UnitySendMessage, its messages to the player object are queued and
// delivered on the main thread, here on the per-frame UpdateVideoTexture call. The download is
// tracked with EngineHost so that the host's frame loop waits for it in real time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public class AndroidMediaPlayer
{
    public const string JAVA_CLASS = "com.valrolin.video.MediaPlayerPlugin";
    const int IDLE = 1, PREPARING = 2, READY = 4, ENDED = 5, ERROR = 6;
    const int DEFAULT_DURATION = 10000;
    const string VIDEO_SIZE = "1920x1080";

    static readonly HttpClient http = new HttpClient();

    readonly string objName;
    readonly List<KeyValuePair<string, string>> messages = new List<KeyValuePair<string, string>>();
    string cacheDirectory = "";
    Task<byte[]> loading;
    int state = IDLE, duration, textureId;
    float position;
    bool playing, playWhenReady;

    /// <summary>The host calls this once so that AndroidJavaObject can build the player.</summary>
    public static void Register()
    {
        AndroidJavaObject.Register(JAVA_CLASS, args => new AndroidMediaPlayer((string)args[0]));
    }

    public AndroidMediaPlayer(string objName)
    {
        this.objName = objName;
    }

    public void SetCacheDirectory(string dir) { cacheDirectory = dir; }

    public void SetUnityTexture(int id) { textureId = id; }

    public bool Load(string url, int seek)
    {
        loading = Fetch(url);
        EngineHost.Track(loading);
        position = seek;
        playing = playWhenReady = false;
        SetState(PREPARING);
        return true;
    }

    async Task<byte[]> Fetch(string url)
    {
        string cached = Path.Combine(cacheDirectory, Path.GetFileName(new Uri(url).LocalPath));
        return File.Exists(cached) ? await File.ReadAllBytesAsync(cached) : await http.GetByteArrayAsync(url);
    }

    public void UnLoad()
    {
        loading = null;
        playing = playWhenReady = false;
        position = 0;
        SetState(IDLE);
    }

    public void Destroy() { UnLoad(); }

    public void Play(int seek)
    {
        if (state == READY) playing = true;
        else if (state == ENDED) { position = seek; playing = true; SetState(READY); }
        else if (state == PREPARING) { position = seek; playWhenReady = true; }
    }

    public void Pause() { playing = false; }

    public void Resume() { if (state == READY) playing = true; }

    public void Stop() { playing = false; position = 0; }

    public void SetSeekPosition(int ms) { position = Mathf.Clamp(ms, 0, duration); }

    public int GetSeekPosition() { return (int)position; }

    public int GetDuration() { return duration; }

    // Percent of the file buffered: all of it once loaded.
    public int GetCurrentSeekPercent() { return state == READY || state == ENDED ? 100 : 0; }

    public bool IsPlaying() { return playing; }

    /// <summary>Per-frame call: finishes preparing, advances playback, delivers queued messages.</summary>
    public void UpdateVideoTexture()
    {
        if (state == PREPARING && loading != null && loading.IsCompleted)
        {
            if (loading.IsFaulted)
            {
                state = ERROR;
                Send("Recieve_OnError", loading.Exception.GetBaseException().Message);
            }
            else
            {
                duration = Mp4Duration(loading.Result) ?? DEFAULT_DURATION;
                position = Mathf.Clamp(position, 0, duration);
                Send("Recieve_OnVideoSize", VIDEO_SIZE);
                SetState(READY);
                Send("Receive_OnFrameAvailable", textureId.ToString());
                playing = playWhenReady;
            }
        }
        else if (playing)
        {
            position += Time.deltaTime * 1000f;
            Send("Receive_OnFrameAvailable", textureId.ToString());
            if (position >= duration)
            {
                position = duration;
                playing = false;
                SetState(ENDED);
            }
        }

        KeyValuePair<string, string>[] pending = messages.ToArray();
        messages.Clear();
        GameObject receiver = GameObject.Find(objName);
        if (receiver == null) return;
        foreach (KeyValuePair<string, string> message in pending)
            receiver.SendMessage(message.Key, message.Value);
    }

    void SetState(int newState)
    {
        if (state == newState) return;
        state = newState;
        Send("Recieve_OnState", newState.ToString());
    }

    void Send(string method, string value)
    {
        messages.Add(new KeyValuePair<string, string>(method, value));
    }

    // Duration in ms from the MP4 movie header (mvhd: version, flags, times, timescale, duration).
    static int? Mp4Duration(byte[] data)
    {
        for (int i = 4; i + 36 < data.Length; i++)
        {
            if (data[i] != 'm' || data[i + 1] != 'v' || data[i + 2] != 'h' || data[i + 3] != 'd') continue;
            int version = data[i + 4], p = i + 8 + (version == 1 ? 16 : 8);
            long scale = ReadBigEndian(data, p, 4), length = ReadBigEndian(data, p + 4, version == 1 ? 8 : 4);
            return scale > 0 && length > 0 ? (int)(length * 1000 / scale) : (int?)null;
        }
        return null;
    }

    static long ReadBigEndian(byte[] data, int p, int count)
    {
        long value = 0;
        for (int k = 0; k < count; k++) value = value << 8 | data[p + k];
        return value;
    }
}
