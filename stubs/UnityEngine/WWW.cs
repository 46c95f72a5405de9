// A plain stand-in for the Unity engine written for this project: WWW (real HTTP and file reads) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The stub reports progress as 0 until the request finishes and 1 after, unlike Unity's WWW,
    /// which gives partial values while data is still moving.
    /// </summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    // The request runs in the background from the constructor on; the frame loop observes isDone.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        static int inFlight;
        internal static int InFlight => Volatile.Read(ref inFlight);

        readonly Task task;
        volatile bool done;
        byte[] data;
        string err;
        public string url { get; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Interlocked.Increment(ref inFlight);
            task = Task.Run(async () =>
            {
                try { await Fetch(postData, headers); }
                catch (Exception e) { err = e.Message; }
                finally { Interlocked.Decrement(ref inFlight); done = true; }
            });
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url))
            {
                var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                if (!File.Exists(path)) { err = "Couldn't open file " + path; data = new byte[0]; return; }
                data = await File.ReadAllBytesAsync(path);
                return;
            }
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            using (var resp = await client.SendAsync(req))
            {
                data = await resp.Content.ReadAsByteArrayAsync();
                lock (responseHeaders)
                {
                    responseHeaders["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                }
                if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
        }

        public bool isDone => done;
        public override bool keepWaiting => !done;
        public float progress => done ? 1f : 0f;
        public float uploadProgress => done ? 1f : 0f;
        public int bytesDownloaded => done && data != null ? data.Length : 0;
        public string error => done ? err : null;
        public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
        public string text
        {
            get
            {
                var b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable => texture;
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        public AudioClip audioClip => GetAudioClip(false);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip(threeD, false);
        public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        // The clip's length comes from a WAV header when there is one; other formats count as 1 s per 16 kB.
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            var b = bytes;
            float length = b.Length / 16000f;
            if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF" && Encoding.ASCII.GetString(b, 8, 4) == "WAVE")
            {
                int byteRate = BitConverter.ToInt32(b, 28);
                if (byteRate > 0) length = (b.Length - 44) / (float)byteRate;
            }
            return new AudioClip { name = Path.GetFileNameWithoutExtension(url), length = length, samples = (int)(length * 44100) };
        }
        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where disposing a WWW aborts a download
        /// still running and frees its resources.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
        /// <summary>
        /// The encoding argument is ignored here, unlike Unity, which escapes the string in the
        /// encoding it is given.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => EscapeURL(s);
        public static string UnEscapeURL(string s) => System.Net.WebUtility.UrlDecode(s);
    }
}
