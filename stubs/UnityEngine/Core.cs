// A plain stand-in for the Unity engine written for this project: objects, components, lifecycle, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This HideFlags has only four members. Unity's enum also has HideInInspector,
    /// DontSaveInEditor, NotEditable, DontSaveInBuild and DontUnloadUnusedAsset.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string t) { tooltip = t; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held per attribute here. Unity's RequireComponent also has
        /// constructors taking two or three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed, dying;
        [NonSerialized] readonly int instanceId = ++nextId;
        string m_Name = "";
        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object x, Object y)
        {
            if ((object)x == null) return !Alive(y);
            if ((object)y == null) return !Alive(x);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Engine.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// allowDestroyingAssets is ignored, so any object goes straight to DestroyNow. Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);
        /// <summary>
        /// The body is empty in this stub, so the call changes nothing. Unity marks the object to
        /// survive the next scene load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type).ToArray();

        // Non-scene objects (materials, textures) copy their state; the engine classes override this.
        internal virtual Object CloneObject() { var c = (Object)MemberwiseClone(); return c; }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isAsset;
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag and the tag searches just compare
        /// strings. Unity throws or logs an error for tags not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            this.components.Add(new Transform { gameObjectRef = this });
            Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue || destroyed) return false;
                var p = transform.parentRef;
                return (object)p == null ? !isAsset : p.gameObjectRef.activeInHierarchy;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (now && !was) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return Engine.MakeRect(this);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObjectRef, type, includeInactive, list);
        }

        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public Component GetComponentInParent(Type type) => GetComponentsInParent(type, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (var t = transform; (object)t != null; t = t.parentRef)
                if (includeInactive || t.gameObjectRef.activeInHierarchy) list.AddRange(t.gameObjectRef.GetComponents(type));
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Engine.CallMessage(mb, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // options is ignored: every level is sent with DontRequireReceiver, so nothing is
            // logged when no component answers. Unity logs the missing-receiver error when
            // RequireReceiver is passed.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var child in transform.children.ToArray()) child.gameObjectRef.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (var go in Engine.objects.ToArray())
                    if ((object)go.transform.parentRef == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        var t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            // Only spheres get a SphereCollider; every other shape gets a BoxCollider. Unity gives
            // capsules and cylinders a CapsuleCollider, and planes and quads a MeshCollider.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>(); else go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;
        public GameObject gameObject => gameObjectRef;
        public Transform transform => gameObjectRef.transform;
        public override string name { get => gameObjectRef.name; set => gameObjectRef.name = value; }
        public string tag { get => gameObjectRef.tag; set => gameObjectRef.tag = value; }
        public bool CompareTag(string t) => gameObjectRef.tag == t;

        public T GetComponent<T>() => gameObjectRef.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectRef.GetComponent(type);
        public Component GetComponent(string type) => gameObjectRef.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectRef.GetComponents<T>();
        public Component[] GetComponents(Type type) => gameObjectRef.GetComponents(type);
        public void GetComponents<T>(List<T> results) => gameObjectRef.GetComponents(results);
        public T GetComponentInChildren<T>() => gameObjectRef.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => gameObjectRef.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => gameObjectRef.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRef.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectRef.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => gameObjectRef.GetComponentInParent<T>();
        public Component GetComponentInParent(Type type) => gameObjectRef.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectRef.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => gameObjectRef.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectRef.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObjectRef.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectRef.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && !destroyed && gameObjectRef.activeInHierarchy)
                {
                    if (value) Engine.Wake(mb); else Engine.Sleep(mb, false);
                }
            }
        }
        public bool isActiveAndEnabled => enabledValue && !destroyed && gameObjectRef.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableCalled, started;
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.StopCoroutines(c => c == routine); }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.owner == this && c.routine == routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
        public bool IsInvoking() => Engine.invokes.Any(i => i.owner == (object)this);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => i.owner == (object)this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Custom, Routine, Done }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal Wait wait;
        internal int frame;
        internal float resumeAt;
        internal CustomYieldInstruction custom;
        internal Coroutine parent;
        internal bool nested;
    }

    // The scene, the lifecycle and the frame loop's machinery; EngineHost drives it.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args = 0)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }
        static MethodInfo Lifecycle(Type type, string name)
        {
            lock (methodCache)
            {
                if (!methodCache.TryGetValue((type, name), out var m)) methodCache[(type, name)] = m = FindMethod(type, name);
                return m;
            }
        }
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = Lifecycle(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = null;
            if (value != null) m = FindMethod(mb.GetType(), name, 1);
            if (m == null) m = FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                if (r is IEnumerator e && mb.gameObjectRef.activeInHierarchy) StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObjectRef.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabledValue && !mb.enableCalled && !mb.destroyed && mb.gameObjectRef.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }
        internal static void Sleep(MonoBehaviour mb, bool stopRoutines)
        {
            if (stopRoutines) { StopCoroutines(c => c.owner == mb); invokes.RemoveAll(i => i.owner == mb); }
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable");
        }
        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) Wake(mb);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObjectRef.activeInHierarchy) Activate(child.gameObjectRef);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Sleep(mb, true);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObjectRef.activeSelfValue) Deactivate(child.gameObjectRef);
        }

        internal static RectTransform MakeRect(GameObject go)
        {
            if (go.transform is RectTransform r) return r;
            var old = go.transform;
            var rt = new RectTransform { gameObjectRef = go };
            rt.parentRef = old.parentRef;
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentRef = rt;
            rt.localPosition = old.localPosition;
            rt.localRotationValue = old.localRotationValue;
            rt.localScaleValue = old.localScaleValue;
            if ((object)old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            go.components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---------- destruction ----------
        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj.dying) return;
            obj.dying = true;
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObjectRef).ToList();
                foreach (var g in all) g.dying = true;
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb) Sleep(mb, true);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                go.transform.Detach();
                foreach (var g in all)
                {
                    foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour m) behaviours.Remove(m); }
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb, true);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                c.gameObjectRef.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---------- instantiate ----------
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObjectRef;
            if (srcGo == null)
            {
                var copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, map, null);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            var t = root.transform;
            if ((object)parent != null) t.SetParent(parent, worldStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            root.activeSelfValue = false;
            root.SetActive(srcGo.activeSelfValue);
            return (Object)map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, Transform parent)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = (object)parent == null ? false : src.activeSelfValue;
            if (src.transform is RectTransform srt)
            {
                var rt = MakeRect(go);
                rt.anchorMinValue = srt.anchorMinValue; rt.anchorMaxValue = srt.anchorMaxValue; rt.pivotValue = srt.pivotValue;
                rt.sizeDeltaValue = srt.sizeDeltaValue; rt.anchoredPositionValue = srt.anchoredPositionValue;
            }
            go.transform.localPositionValue = src.transform.localPositionValue;
            go.transform.localRotationValue = src.transform.localRotationValue;
            go.transform.localScaleValue = src.transform.localScaleValue;
            if ((object)parent != null) { go.transform.parentRef = parent; parent.children.Add(go.transform); }
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectRef = go;
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObjectRef, map, go.transform);
            return go;
        }
        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            // A field declared in this stub's own assembly is copied even when it is private and
            // lacks SerializeField. Unity's Instantiate copies only fields its serializer keeps,
            // which are public or SerializeField fields.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Engine).Assembly;
        }
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && TryCopy(f.GetValue(src), map, depth, out var v)) f.SetValue(dst, v);
        }
        static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object uo) { if (map.TryGetValue(uo, out var m)) result = m; return true; }
            if (depth > 7) return false;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), map, depth + 1, out var e)) copy.SetValue(e, i);
                result = copy; return true;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) { TryCopy(item, map, depth + 1, out var e); list.Add(e); }
                result = list; return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, copy, map, depth + 1);
                result = copy; return true;
            }
            return false;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.Where(x => match(x)).ToArray())
            {
                c.wait = Coroutine.Wait.Done;
                coroutines.Remove(c);
                StopCoroutines(x => x.nested && x.parent == c);
            }
        }
        static void Advance(Coroutine c)
        {
            bool moved;
            try { moved = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); moved = false; }
            if (c.wait == Coroutine.Wait.Done) return;
            if (!moved) { Finish(c); return; }
            c.frame = Time.frameCount;
            var y = c.routine.Current;
            switch (y)
            {
                case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.resumeAt = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
                case Coroutine other:
                    if (other.wait == Coroutine.Wait.Done) c.wait = Coroutine.Wait.Frame;
                    else { other.parent = c; c.wait = Coroutine.Wait.Routine; }
                    break;
                case CustomYieldInstruction cy: c.wait = Coroutine.Wait.Custom; c.custom = cy; break;
                case IEnumerator nested:
                    c.wait = Coroutine.Wait.Routine;
                    var n = new Coroutine { owner = c.owner, routine = nested, parent = c, nested = true };
                    coroutines.Add(n);
                    Advance(n);
                    break;
                // WaitForFixedUpdate has no case of its own, so it falls here and resumes on the
                // next frame like yield null. Unity resumes it after the next fixed physics step.
                default: c.wait = Coroutine.Wait.Frame; break;
            }
        }
        static void Finish(Coroutine c)
        {
            c.wait = Coroutine.Wait.Done;
            coroutines.Remove(c);
            var p = c.parent;
            if (p != null && p.wait == Coroutine.Wait.Routine && coroutines.Contains(p)) Advance(p);
        }
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.wait == Coroutine.Wait.Done || !coroutines.Contains(c)) continue;
                bool due;
                if (endOfFrame) due = c.wait == Coroutine.Wait.EndOfFrame;
                else switch (c.wait)
                    {
                        case Coroutine.Wait.Frame: due = c.frame < Time.frameCount; break;
                        case Coroutine.Wait.Seconds: due = c.frame < Time.frameCount && Time.time >= c.resumeAt; break;
                        case Coroutine.Wait.Custom: due = c.frame < Time.frameCount && !c.custom.keepWaiting; break;
                        default: due = false; break;
                    }
                if (due) Advance(c);
            }
        }
        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.at > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!i.owner.destroyed && i.owner.gameObjectRef.activeInHierarchy)
                {
                    var m = FindMethod(i.owner.GetType(), i.method);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                    else try { m.Invoke(i.owner, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
        }

        // ---------- one frame ----------
        internal static void Frame()
        {
            // This frame loop calls only Start, Update and LateUpdate on behaviours. Unity also
            // runs FixedUpdate and OnGUI passes, which have no counterpart here.
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator e && mb.isActiveAndEnabled) StartCoroutine(mb, e, "Start");
                }
            foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var mb in behaviours.ToArray()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            UI.Graphic.RebuildDirty();
            RunCoroutines(true);
            foreach (var d in pendingDestroys.ToArray())
                if (d.Value <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
        }
        internal static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.isActiveAndEnabled) CallMessage(mb, message, arg);
        }
        internal static void Clear()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroys.Clear(); invokes.Clear();
        }
    }
}
