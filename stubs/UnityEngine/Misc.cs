// A plain stand-in for the Unity engine written for this project: Time, Debug, Application, Screen, SystemInfo, Input, Resources, Physics, Analytics, Assertions, VR, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// unscaledTime, unscaledDeltaTime and smoothDeltaTime just return time and deltaTime here,
        /// while Unity keeps the unscaled values independent of timeScale and smooths
        /// smoothDeltaTime over frames; timeSinceLevelLoad likewise never restarts on a scene load
        /// as it does in Unity.
        /// </summary>
        public static float unscaledTime => time;
        public static float unscaledDeltaTime => deltaTime;
        public static float smoothDeltaTime => deltaTime;
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
        public bool IsLogTypeAllowed(LogType t) => logEnabled && (t == LogType.Exception || t <= filterLogType);
        public void Log(object message) => Log(LogType.Log, message);
        public void Log(string tag, object message) => Log(LogType.Log, tag + ": " + message);
        public void Log(LogType type, object message)
        {
            if (!IsLogTypeAllowed(type)) return;
            var prefix = type == LogType.Log ? "" : "[" + type + "] ";
            var w = EngineHost.LogWriter ?? Console.Out;
            lock (w) w.WriteLine(prefix + (message ?? "Null"));
        }
        public void LogFormat(LogType type, string format, params object[] args) => Log(type, string.Format(format, args));
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + message);
        public void LogError(string tag, object message) => Log(LogType.Error, tag + ": " + message);
        public void LogException(Exception e)
        {
            lock (EngineHost.Exceptions) EngineHost.Exceptions.Add(e);
            Log(LogType.Exception, e);
        }
    }

    public static class Debug
    {
        public static Logger logger { get; } = new Logger();
        public static Logger unityLogger => logger;
        public static bool isDebugBuild { get; set; } = true;
        public static void Log(object message) => logger.Log(LogType.Log, message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => logger.Log(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => logger.Log(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => logger.LogException(e);
        public static void LogException(Exception e, Object context) => logger.LogException(e);
        /// <summary>
        /// DrawRay, DrawLine and Break do nothing in this stub, whereas in Unity they draw lines in
        /// the Scene view and pause the Editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 42 }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-cache");
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string absoluteURL { get; set; } = "";
        public static string version { get; set; } = "1.0";
        public static string unityVersion => "5.6.0f3";
        public static string bundleIdentifier { get; set; } = "com.valrolin.app";
        public static string identifier => bundleIdentifier;
        public static string productName { get; set; } = "ValroLin";
        public static string companyName { get; set; } = "ValroLin";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Fixed at true here, where Unity reports false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isQuitting { get; private set; }
        public static void Quit() { isQuitting = true; Engine.Broadcast("OnApplicationQuit", null); }
        /// <summary>
        /// OpenURL only logs the address in this stub, where Unity hands it to the system;
        /// CaptureScreenshot writes no file here, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
        public static void CaptureScreenshot(string filename) { }
        public static void CaptureScreenshot(string filename, int superSize) { }
        internal static void Reset() => isQuitting = false;
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class Screen
    {
        /// <summary>
        /// These are settable defaults, not the real display values Unity reports.
        /// </summary>
        public static int width { get; set; } = 2560;
        public static int height { get; set; } = 1440;
        public static float dpi { get; set; } = 577f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "samsung SM-G920F";
        public static string deviceName { get; set; } = "Galaxy S6";
        public static string deviceUniqueIdentifier { get; set; } = "4f1c2b7a9d0e4b3c8a6f5e2d1c0b9a87";
        public static string operatingSystem { get; set; } = "Android OS 7.0 / API-24 (NRD90M/G920FXXU5EQH5)";
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string graphicsDeviceName { get; set; } = "Mali-T760";
        public static int systemMemorySize { get; set; } = 3000;
        public static int processorCount => Environment.ProcessorCount;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    // Keys and the touchpad (mouse button 0) as the host presses them; everything else is a settable value.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<(int frame, Action apply)> scheduled = new List<(int, Action)>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// GetAxisRaw returns the same stored value as GetAxis, with none of the smoothing Unity
        /// applies to GetAxis; an unknown axis name gives 0 instead of the ArgumentException Unity
        /// throws.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode> { ["Fire1"] = KeyCode.Mouse0, ["Cancel"] = KeyCode.Escape, ["Submit"] = KeyCode.Return };
        /// <summary>
        /// An unknown button name gives false here, where Unity throws an ArgumentException for a
        /// button not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string name) => buttons.TryGetValue(name, out var k) && GetKey(k);
        public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out var k) && GetKeyDown(k);
        public static bool GetButtonUp(string name) => buttons.TryGetValue(name, out var k) && GetKeyUp(k);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        /// <summary>
        /// Unknown key names map to KeyCode.None, so GetKey(string) returns false rather than
        /// throwing as Unity does; a single digit such as "5" maps to Alpha0 + 5 = Alpha5, and
        /// other names match enum names ignoring case.
        /// </summary>
        static KeyCode Parse(string name) => name.Length == 1 && char.IsDigit(name[0]) ? KeyCode.Alpha0 + (name[0] - '0') : Enum.TryParse<KeyCode>(name, true, out var k) ? k : KeyCode.None;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // Host: down in the next frame, up in the frame after.
        public static void PressKey(KeyCode key)
        {
            scheduled.Add((Time.frameCount + 1, () => { down.Add(key); held.Add(key); }));
            scheduled.Add((Time.frameCount + 2, () => { up.Add(key); held.Remove(key); }));
        }
        // Host: the touchpad; the same position is a tap, different ones a swipe.
        public static void PressMouse(Vector3 downPosition, Vector3 upPosition)
        {
            scheduled.Add((Time.frameCount + 1, () => { mousePosition = downPosition; down.Add(KeyCode.Mouse0); held.Add(KeyCode.Mouse0); }));
            scheduled.Add((Time.frameCount + 2, () => { mousePosition = upPosition; up.Add(KeyCode.Mouse0); held.Remove(KeyCode.Mouse0); }));
        }
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var s in scheduled.Where(s => s.frame <= Time.frameCount).ToList()) { scheduled.Remove(s); s.apply(); }
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); scheduled.Clear(); axes.Clear();
            mousePosition = Vector3.zero; touches = new Touch[0];
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text ?? "");
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        // Host: what Load returns for the path. A GameObject becomes a template: out of the scene, never woken,
        // counted active so its copies wake.
        public static void Register(string path, Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Engine.Deactivate(go);
                go.transform.SetParent(null, false);
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.isAsset = true; Engine.objects.Remove(t.gameObject); }
                go.activeSelfValue = true;
            }
            registry[path] = obj;
        }
        public static Object Load(string path) => registry.TryGetValue(path, out var o) && o ? o : null;
        public static Object Load(string path, Type type)
        {
            var o = Load(path);
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static T[] LoadAll<T>(string path) where T : Object
            => registry.Where(p => p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")).Select(p => p.Value).OfType<T>().ToArray();
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// Nothing is freed, and the operation is already done on return, where Unity's completes
        /// over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        internal static void Clear() => registry.Clear();
    }
    public class AsyncOperation : YieldInstruction { public bool isDone => true; public float progress => 1f; }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int GetMask(params string[] names) => names.Aggregate(0, (m, n) => m | (1 << NameToLayer(n)));
        /// <summary>
        /// Only Default, Ignore Raycast and UI are known; any other name gives -1 here, even a
        /// layer a Unity project defines.
        /// </summary>
        public static int NameToLayer(string name) => name == "UI" ? 5 : name == "Ignore Raycast" ? 2 : name == "Default" ? 0 : -1;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// Bounds are centred on the transform with its lossy scale as size, not the world box of
        /// the collider shape that Unity computes.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
    public class MeshCollider : Collider { }
    public class Rigidbody : Component { public bool isKinematic { get; set; } public bool useGravity { get; set; } = true; }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    // Raycasts answer with what the host says the head points at (EngineHost.GazeTarget).
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4, AllLayers = -1, IgnoreRaycastLayer = 4;
        /// <summary>
        /// Unlike Unity, which traces the ray against scene colliders, every cast tests only
        /// EngineHost.GazeTarget, ignoring direction for the test; distance runs to the target's
        /// position. Example: origin zero, target at (0,0,5), direction (0,0,2) gives distance 5,
        /// point (0,0,5), normal (0,0,-1). A target with no colliders still counts as hit.
        /// </summary>
        internal static bool Hit(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool needCollider, out RaycastHit hit)
        {
            hit = default;
            var target = EngineHost.GazeTarget;
            if (!target || !target.activeInHierarchy || ((1 << target.layer) & layerMask) == 0) return false;
            var colliders = target.GetComponents<Collider>();
            if (needCollider && colliders.Length > 0 && !colliders.Any(c => c.enabled)) return false;
            var distance = Vector3.Distance(origin, target.transform.position);
            if (distance > maxDistance) return false;
            hit = new RaycastHit { collider = colliders.FirstOrDefault(c => c.enabled), transform = target.transform, distance = distance,
                point = origin + direction.normalized * distance, normal = -direction.normalized };
            return true;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Hit(ray.origin, ray.direction, maxDistance, layerMask, true, out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Hit(origin, direction, maxDistance, layerMask, true, out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);
        /// <summary>
        /// At most one hit, where Unity returns every collider along the ray.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray, out var hit, maxDistance, layerMask) ? new[] { hit } : new RaycastHit[0];
    }

    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    // Android bridge: Java classes are .NET objects the host/device registers by Java class name.
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Func<object[], object>> factories = new Dictionary<string, Func<object[], object>>();
        public static void Register(string javaClassName, Func<object[], object> factory) { lock (factories) factories[javaClassName] = factory; }
        internal static void ClearRegistry() { lock (factories) factories.Clear(); }
        internal object target;
        internal string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; target = Factory(className)(Unwrap(args)); }
        internal AndroidJavaObject(object target, string className) { this.target = target; this.className = className; }
        protected static Func<object[], object> Factory(string className)
        {
            lock (factories)
                if (factories.TryGetValue(className, out var f)) return f;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
        public object Target => target;

        static object[] Unwrap(object[] args) => (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        object Invoke(string method, object[] args)
        {
            args = Unwrap(args);
            // Methods are found by .NET reflection on the registered object, not through JNI as in
            // Unity: the first method with this name and a fitting argument list wins, and static
            // and instance calls take the same path.
            var m = target.GetType().GetMethods(All).FirstOrDefault(x => x.Name == method && Fits(x.GetParameters(), args));
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + method);
            var ps = m.GetParameters();
            var conv = args.Select((a, i) => a == null || ps[i].ParameterType.IsInstanceOfType(a) ? a : Convert.ChangeType(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(m.IsStatic ? null : target, conv); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }
        static bool Fits(ParameterInfo[] ps, object[] args)
            => ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i]) || args[i] is IConvertible && typeof(IConvertible).IsAssignableFrom(p.ParameterType)).All(b => b);
        static T As<T>(object v)
        {
            if (v == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject) && !(v is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(v, v.GetType().Name);
            return v is T t ? t : (T)Convert.ChangeType(v, typeof(T));
        }
        MemberInfo Member(string name)
            => (MemberInfo)target.GetType().GetField(name, All) ?? target.GetType().GetProperty(name, All) ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => As<T>(Invoke(methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Invoke(methodName, args));
        public T Get<T>(string fieldName) => As<T>(Member(fieldName) is FieldInfo f ? f.GetValue(f.IsStatic ? null : target) : ((PropertyInfo)Member(fieldName)).GetValue(target));
        public void Set<T>(string fieldName, T val)
        {
            object v = val is AndroidJavaObject j ? j.target : val;
            if (Member(fieldName) is FieldInfo f) f.SetValue(f.IsStatic ? null : target, v); else ((PropertyInfo)Member(fieldName)).SetValue(target, v);
        }
        public T GetStatic<T>(string fieldName) => Get<T>(fieldName);
        public void SetStatic<T>(string fieldName, T val) => Set(fieldName, val);
        /// <summary>
        /// A number derived from the target's hash code, not the JNI reference Unity returns;
        /// Dispose releases nothing.
        /// </summary>
        public IntPtr GetRawObject() => new IntPtr(target.GetHashCode() | 1);
        public virtual void Dispose() { }
    }

    // Static side of a registered class: dispatches to one object the factory builds with no arguments.
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Factory(className)(new object[0]), className) { }
    }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static string loadedDeviceName { get; set; } = "Oculus";
        public static bool enabled { get; set; } = true;
        public static float renderScale { get; set; } = 1f;
        public static string[] supportedDevices => new[] { loadedDeviceName };
    }
    public static class VRDevice
    {
        public static bool isPresent => !string.IsNullOrEmpty(VRSettings.loadedDeviceName);
        public static string model => VRSettings.loadedDeviceName;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }
    public enum Gender { Male, Female, Unknown }

    // The analytics service: records each event for the host to read.
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static string userId { get; private set; }
        public static AnalyticsResult SetUserId(string userId) { Analytics.userId = userId; return AnalyticsResult.Ok; }
        public static AnalyticsResult SetUserGender(Gender gender) => AnalyticsResult.Ok;
        public static AnalyticsResult SetUserBirthYear(int birthYear) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            lock (events) events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, new Dictionary<string, object>(eventData ?? new Dictionary<string, object>())));
            return AnalyticsResult.Ok;
        }
        internal static void Reset() { lock (events) events.Clear(); userId = null; }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage == null ? "" : "\n" + userMessage)) { } }
    public static class Assert
    {
        public static bool raiseExceptions { get; set; }
        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogError("Assertion failed. " + message + (userMessage == null ? "" : " " + userMessage));
        }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreEqual(Object expected, Object actual, string message = null) { if (expected != actual) Fail("Values are not equal. Expected: " + expected + " == " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
        public static void AreNotEqual(Object expected, Object actual, string message = null) { if (expected == actual) Fail("Values are equal. Expected: " + expected + " != " + actual, message); }
        public static void IsNull<T>(T value, string message = null) where T : class { if (!(value == null || value is Object o && !o)) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T value, string message = null) where T : class { if (value == null || value is Object o && !o) Fail("Value was Null", message); }
    }
}
