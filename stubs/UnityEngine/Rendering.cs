// A plain stand-in for the Unity engine written for this project: cameras, renderers, materials, textures, animation, audio, GL.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, DXT1 = 10, DXT5 = 12, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum CubemapFace { Unknown = -1, PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get; set; } = 1f;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        /// <summary>
        /// Both rays start at the camera and point along its forward axis whatever the point, where
        /// Unity casts through the given screen or viewport point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        public Ray ViewportPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
        /// <summary>
        /// Gives viewport coordinates (0 to 1), not the pixel coordinates Unity returns.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => WorldToViewportPoint(p);
        /// <summary>
        /// Ignores fieldOfView and aspect and acts as a 90-degree view: local point (1, 0, 2) gives
        /// x = 0.5 + 1 / 2 / 2 = 0.75; depths under 1e-5 divide by 1e-5.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p) { var l = transform.InverseTransformPoint(p); return new Vector3(0.5f + l.x / Math.Max(l.z, 1e-5f) / 2, 0.5f + l.y / Math.Max(l.z, 1e-5f) / 2, l.z); }
    }

    public class Shader : Object
    {
        public string shaderName;
        /// <summary>
        /// Always returns a new Shader with the name, where Unity returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name, shaderName = name };
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// IDs run 1, 2, 3 in the order names are first seen; they need not match Unity's.
        /// </summary>
        public static int PropertyToID(string name) { lock (ids) { if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1; return id; } }
        internal static string NameOf(int id) { lock (ids) return ids.First(p => p.Value == id).Key; }
    }

    public class Material : Object
    {
        internal Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "Material"; }
        public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); }
        internal override Object CloneObject() => new Material(this);

        T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => Get("_MainTex_ST_offset", Vector2.zero); set => props["_MainTex_ST_offset"] = value; }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST_scale", Vector2.one); set => props["_MainTex_ST_scale"] = value; }
        /// <summary>
        /// True only for names set on this material, where Unity asks the shader whether it
        /// declares the property.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n);
        public bool HasProperty(int id) => HasProperty(Shader.NameOf(id));
        public void SetColor(string n, Color c) => props[n] = c;
        public void SetColor(int id, Color c) => SetColor(Shader.NameOf(id), c);
        public Color GetColor(string n) => Get(n, Color.white);
        public Color GetColor(int id) => GetColor(Shader.NameOf(id));
        public void SetFloat(string n, float f) => props[n] = f;
        public void SetFloat(int id, float f) => SetFloat(Shader.NameOf(id), f);
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => GetFloat(Shader.NameOf(id));
        public void SetInt(string n, int i) => props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public void SetTexture(int id, Texture t) => SetTexture(Shader.NameOf(id), t);
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Texture GetTexture(int id) => GetTexture(Shader.NameOf(id));
        public void SetTextureOffset(string n, Vector2 o) => props[n + "_ST_offset"] = o;
        public void SetTextureScale(string n, Vector2 s) => props[n + "_ST_scale"] = s;
        public bool SetPass(int pass) => true;
        public void EnableKeyword(string k) => props["keyword:" + k] = true;
        public void DisableKeyword(string k) => props.Remove("keyword:" + k);
    }

    // material/materials hand out this renderer's own copies, as Unity does; shared ones are kept as set.
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool instanced;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Means enabled and active in the hierarchy, where Unity means seen by some camera.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Material sharedMaterial { get => shared.FirstOrDefault(); set { shared = new[] { value }; instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
        public Material material
        {
            get { Instance(); return shared.FirstOrDefault(); }
            set { shared = new[] { value }; instanced = true; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])shared.Clone(); }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        void Instance()
        {
            if (instanced) return;
            shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            instanced = true;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; }
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }
    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Returns the shared mesh itself (or a new empty one), while Unity gives the filter its
        /// own copy on first access.
        /// </summary>
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        static long nextPtr = 0x1000;
        [NonSerialized] IntPtr nativePtr;
        internal override Object CloneObject() { var t = (Texture)base.CloneObject(); t.nativePtr = IntPtr.Zero; return t; }
        /// <summary>
        /// A made-up number stepping by 0x10 per texture, not a graphics handle as in Unity; clones
        /// get a fresh one.
        /// </summary>
        public IntPtr GetNativeTexturePtr() { if (nativePtr == IntPtr.Zero) nativePtr = new IntPtr(System.Threading.Interlocked.Add(ref nextPtr, 0x10)); return nativePtr; }
    }

    public class Texture2D : Texture
    {
        byte[] data;
        Color[] pixels;
        public TextureFormat format { get; private set; }
        /// <summary>
        /// Always 1, even when mipmaps are asked for, unlike Unity.
        /// </summary>
        public int mipmapCount => 1;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) { this.width = width; this.height = height; this.format = format; }
        static Texture2D black, white;
        public static Texture2D blackTexture => black ??= new Texture2D(4, 4) { name = "black" };
        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "white" };
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
            => new Texture2D(width, height, format, mipmap, linear);
        public void UpdateExternalTexture(IntPtr nativeTex) { }

        // Reads the size from a PNG or JPEG header and keeps the bytes; false when it is neither.
        public bool LoadImage(byte[] bytes) => LoadImage(bytes, false);
        public bool LoadImage(byte[] bytes, bool markNonReadable)
        {
            if (!ImageSize(bytes, out var w, out var h)) { width = height = 8; data = null; return false; }
            width = w; height = h; data = (byte[])bytes.Clone(); pixels = null;
            return true;
        }
        internal static bool ImageSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b == null || b.Length < 24) return false;
            if (b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                h = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return true;
            }
            if (b[0] != 0xFF || b[1] != 0xD8) return false;
            int i = 2;
            while (i + 9 < b.Length)
            {
                if (b[i] != 0xFF) { i++; continue; }
                int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = b[i + 5] << 8 | b[i + 6];
                    w = b[i + 7] << 8 | b[i + 8];
                    return true;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                i += 2 + len;
            }
            return false;
        }
        public void LoadRawTextureData(byte[] raw) { data = (byte[])raw.Clone(); }
        public void LoadRawTextureData(IntPtr ptr, int size) { data = new byte[size]; System.Runtime.InteropServices.Marshal.Copy(ptr, data, 0, size); }
        public byte[] GetRawTextureData() => data ?? new byte[0];
        /// <summary>
        /// Encoding gives back loaded image bytes or a plain white image of this size; pixels set
        /// with SetPixel are not encoded, unlike Unity, and JPG quality is ignored.
        /// </summary>
        public byte[] EncodeToPNG() => data != null && data.Length > 8 && data[0] == 0x89 ? (byte[])data.Clone() : TinyImage.Png(width, height);
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality) => data != null && data.Length > 2 && data[0] == 0xFF ? (byte[])data.Clone() : TinyImage.Jpeg(width, height);
        public void Resize(int w, int h) { width = w; height = h; pixels = null; }
        public bool Resize(int w, int h, TextureFormat f, bool mipmap) { width = w; height = h; format = f; pixels = null; return true; }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        Color[] Pixels => pixels ??= Enumerable.Repeat(Color.white, Math.Max(0, width * height)).ToArray();
        /// <summary>
        /// Coordinates are always clamped, where Unity repeats or clamps per wrapMode;
        /// GetPixelBilinear picks one pixel instead of interpolating.
        /// </summary>
        public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public Color[] GetPixels(int x, int y, int bw, int bh)
        {
            var r = new Color[bw * bh];
            for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void SetPixels(int x, int y, int bw, int bh, Color[] colors) { for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) SetPixel(x + i, y + j, colors[j * bw + i]); }
        public Color32[] GetPixels32() => Pixels.Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors) { pixels = colors.Select(c => (Color)c).ToArray(); }
        internal override Object CloneObject() { var t = (Texture2D)base.CloneObject(); t.pixels = (Color[])pixels?.Clone(); return t; }
    }

    public class Cubemap : Texture
    {
        readonly Dictionary<CubemapFace, Color[]> faces = new Dictionary<CubemapFace, Color[]>();
        public TextureFormat format { get; }
        public Cubemap(int size, TextureFormat format, bool mipmap) { width = height = size; this.format = format; }
        public void SetPixels(Color[] colors, CubemapFace face) => faces[face] = (Color[])colors.Clone();
        public void SetPixels(Color[] colors, CubemapFace face, int miplevel) => SetPixels(colors, face);
        public Color[] GetPixels(CubemapFace face) => faces.TryGetValue(face, out var c) ? (Color[])c.Clone() : new Color[width * height];
        public void SetPixel(CubemapFace face, int x, int y, Color c) { if (!faces.ContainsKey(face)) faces[face] = new Color[width * height]; faces[face][y * width + x] = c; }
        public Color GetPixel(CubemapFace face, int x, int y) => faces.TryGetValue(face, out var c) ? c[y * width + x] : default;
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public void SmoothEdges(int smoothRegionWidthInPixels = 1) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public void Create() { }
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Rect textureRect => rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }
    public class Font : Object { public Font() { } public Font(string name) { this.name = name; } }

    // Tiny valid images of a given size, for encoding textures that hold no image bytes.
    internal static class TinyImage
    {
        public static byte[] Png(int w, int h)
        {
            var ms = new System.IO.MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(ms, "IHDR", BE(w).Concat(BE(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            var raw = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
                for (int y = 0; y < h; y++) { z.WriteByte(0); z.Write(Enumerable.Repeat((byte)255, w * 3).ToArray()); }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static byte[] BE(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BE(data.Length)); s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            s.Write(BE((int)~crc));
        }
        // A baseline JPEG header carrying the size (SOI, SOF0, EOI): enough for readers of the header.
        public static byte[] Jpeg(int w, int h) => new byte[] {
            0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0,
            0xFF, 0xC0, 0, 11, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 1, 1, 0x11, 0, 0xFF, 0xD9 };
    }

    public struct AnimatorStateInfo
    {
        internal int hash; internal float time;
        public bool IsName(string name) => hash == Animator.StringToHash(name);
        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public float normalizedTime => time;
        public float length => 1f;
    }
    public class RuntimeAnimatorController : Object { }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public readonly List<string> triggers = new List<string>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public string currentState { get; set; } = "";
        /// <summary>
        /// A simple multiply-by-31 hash; its values need not match Unity's.
        /// </summary>
        public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
        T Get<T>(string n) => parameters.TryGetValue(n, out var v) && v is T t ? t : default;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => Get<bool>(n);
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => Get<float>(n);
        public void SetInteger(string n, int v) => parameters[n] = v;
        public int GetInteger(string n) => Get<int>(n);
        /// <summary>
        /// Triggers stay set until ResetTrigger, since no state machine consumes them; each call is
        /// also appended to triggers.
        /// </summary>
        public void SetTrigger(string n) { parameters[n] = true; triggers.Add(n); }
        public void ResetTrigger(string n) => parameters[n] = false;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => currentState = stateName;
        /// <summary>
        /// The layer is ignored, and the state reports normalizedTime 1 and length 1, as if it had
        /// finished.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = StringToHash(currentState), time = 1f };
    }
    public class AnimationClip : Object { public float length { get; set; } = 1f; }
    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) => Play();
        public void Stop() => isPlaying = false;
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
    public class AudioClip : Object
    {
        public AudioDataLoadState loadState { get; set; } = AudioDataLoadState.Loaded;
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }
    // Plays nothing: keeps the state and advances time while playing.
    public class AudioSource : Behaviour
    {
        [NonSerialized] float startedAt, offset;
        [NonSerialized] bool playing;
        public AudioClip clip { get; set; }
        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0 && offset + Time.time - startedAt >= clip.length) { playing = false; offset = 0; }
                return playing;
            }
            private set => playing = value;
        }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time
        {
            get { var t = isPlaying ? offset + Time.time - startedAt : offset; return clip != null && clip.length > 0 ? (loop ? t % clip.length : Math.Min(t, clip.length)) : t; }
            set { offset = value; startedAt = Time.time; }
        }
        public void Play() { offset = 0; startedAt = Time.time; isPlaying = clip != null; }
        /// <summary>
        /// The delay is ignored; Unity starts playback after it.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
        public void Pause() { if (isPlaying) { offset += Time.time - startedAt; isPlaying = false; } }
        public void UnPause() { if (!isPlaying && clip != null) { startedAt = Time.time; isPlaying = true; } }
        public void Stop() { isPlaying = false; offset = 0; }
        /// <summary>
        /// Buffers are zeroed, where Unity fills them from the playing audio.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => Array.Clear(samples, 0, samples.Length);
        public void GetOutputData(float[] samples, int channel) => Array.Clear(samples, 0, samples.Length);
    }
    public sealed class FlareLayer : Behaviour { }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    public static class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;
        /// <summary>
        /// Every GL call here does nothing; Unity draws immediate-mode geometry or runs the native
        /// plugin event.
        /// </summary>
        public static void IssuePluginEvent(IntPtr callback, int eventID) { }
        public static void IssuePluginEvent(int eventID) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void TexCoord2(float x, float y) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
