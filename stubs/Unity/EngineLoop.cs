// Stand-in for the Unity player loop: scenes, Awake/Start/Update/LateUpdate/OnGUI, coroutines, deferred Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        static string s_pendingScene;
        // Objects built while loading a scene or an asset are woken later, or never (assets).
        static bool s_loading;
        static bool s_asset;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static string SceneName { get; private set; }
        public static int FrameCount { get; private set; }

        public static GameObject[] Roots { get { return s_roots.ToArray(); } }

        public static void RegisterScene(string name, Action build) { s_scenes[name] = build; }

        /// <summary>Builds a GameObject as an asset: it is not in the scene and never wakes.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool prev = s_asset;
            s_asset = true;
            try { return build(); }
            finally { s_asset = prev; }
        }

        /// <summary>Replaces the scene's objects with the named scene at once.</summary>
        public static void LoadScene(string name)
        {
            ClearScene();
            SceneName = name;
            s_loading = true;
            try { s_scenes[name](); }
            finally { s_loading = false; }
            foreach (var go in Roots) if (go.activeInHierarchy) AwakeTree(go);
        }

        static void ClearScene()
        {
            foreach (var go in Roots) DestroyNow(go);
            s_roots.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
        }

        internal static void RequestScene(string name) { s_pendingScene = name; }

        /// <summary>Clears the scene, queues and errors.</summary>
        public static void Reset()
        {
            ClearScene();
            s_pendingScene = null;
            SceneName = null;
            lock (Errors) Errors.Clear();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            FrameCount++;

            foreach (var b in Behaviours())
            {
                if (b.m_started || !Runs(b)) continue;
                b.m_started = true;
                if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
            }
            foreach (var b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "Update");
            RunCoroutines();
            foreach (var b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it several times per frame, once for
            // each GUI event such as Layout and Repaint.
            foreach (var b in Behaviours()) if (b.m_started && Runs(b)) Call(b, "OnGUI");
            GUI.EndFrame();

            foreach (var obj in s_destroyQueue.ToArray()) DestroyNow(obj);
            s_destroyQueue.Clear();
            if (s_pendingScene != null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadScene(scene);
            }
        }

        public static List<GameObject> AllActive()
        {
            var list = new List<GameObject>();
            foreach (var go in Roots) Collect(go, list);
            return list;
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (go.m_destroyed || !go.m_active) return;
            list.Add(go);
            foreach (var t in go.transform.m_children.ToArray()) Collect(t.gameObject, list);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in AllActive())
                foreach (var c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_awoken) list.Add(mb);
            return list;
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.m_destroyed && !b.gameObject.m_destroyed && b.m_enabled && b.gameObject.activeInHierarchy;
        }

        internal static void OnCreated(GameObject go)
        {
            if (s_asset) go.m_isAsset = true;
            else s_roots.Add(go);
        }

        internal static void AddRoot(GameObject go) { if (!go.m_isAsset && !s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static bool CanAwake(GameObject go) { return !go.m_isAsset && !s_loading && go.activeInHierarchy; }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.m_awoken = true;
            // Awake is not followed by OnEnable here, as it is in Unity.
            Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!CanAwake(go) || go.m_destroyed) return;
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_awoken && !mb.m_destroyed) Awake(mb);
            foreach (var t in go.transform.m_children.ToArray())
                if (t.gameObject.m_active) AwakeTree(t.gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.m_destroyed || s_destroyQueue.Contains(obj)) return;
            s_destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.m_children.ToArray()) DestroyNow(t.gameObject);
                foreach (var c in go.m_components.ToArray()) DestroyComponent(c);
                go.m_destroyed = true;
                var parent = go.transform.parent;
                if (parent is null) s_roots.Remove(go);
                else parent.m_children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_gameObject.m_components.Remove(c);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb && mb.m_awoken) Call(mb, "OnDestroy");
            c.m_destroyed = true;
        }

        // Coroutines run to their first yield at once; null or a number waits a frame, a coroutine waits for its end.
        internal static void StartCoroutine(Coroutine co)
        {
            Advance(co);
            if (!co.m_done) s_coroutines.Add(co);
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.m_done = true; return; }
            object y = co.m_routine.Current;
            Coroutine inner = y as Coroutine;
            if (inner is null && y is IEnumerator nested) inner = co.m_owner.StartCoroutine(nested);
            // Any other yielded value, including a Unity wait object such as one for seconds or
            // for the end of the frame, resumes on the next frame whatever it asks for.
            if (inner is not null && !inner.m_done) co.m_waitingOn = inner;
            else co.m_resumeFrame = FrameCount + 1;
        }

        static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                var owner = co.m_owner;
                if (owner.m_destroyed || owner.gameObject.m_destroyed || !owner.gameObject.activeInHierarchy) { co.m_done = true; continue; }
                if (co.m_waitingOn is not null)
                {
                    if (!co.m_waitingOn.m_done) continue;
                    co.m_waitingOn = null;
                    Advance(co);
                }
                else if (co.m_resumeFrame <= FrameCount) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        /// <summary>Calls a life-cycle method by name at any visibility; an exception is logged, as Unity does.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            var type = target.GetType();
            MethodInfo mi;
            lock (s_methods)
            {
                if (!s_methods.TryGetValue((type, method), out mi))
                {
                    for (var t = type; t != null && mi == null; t = t.BaseType)
                        foreach (var m in t.GetMethods(Fields))
                            if (m.Name == method && m.GetParameters().Length == args.Length) { mi = m; break; }
                    s_methods[(type, method)] = mi;
                }
            }
            if (mi == null) return null;
            try { return mi.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            lock (Errors) Errors.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static Object Clone(Object original)
        {
            var srcRoot = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool prevLoading = s_loading, prevAsset = s_asset;
            s_loading = true;
            s_asset = false;
            GameObject root;
            try
            {
                root = CopyTree(srcRoot, null, map);
                root.m_name = srcRoot.m_name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            }
            finally { s_loading = prevLoading; s_asset = prevAsset; }
            if (root.activeInHierarchy) AwakeTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.m_name);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.m_active = src.m_active;
            // Only the local position and scale are carried over to the copy. Unity's Instantiate
            // copies the whole transform.
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localScale = src.transform.localScale;
            if (parent is not null) dst.transform.parent = parent;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                map[c] = dst.AddComponent(c.GetType());
            }
            foreach (var t in src.transform.m_children.ToArray())
                if (!t.m_destroyed) CopyTree(t.gameObject, dst.transform, map);
            return dst;
        }

        // Serialized fields (public, [SerializeField], or behind a public property) are copied; references into the copied tree point at the copies.
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Fields))
                {
                    // Backing fields of auto-properties and public readonly fields are copied
                    // here. Unity serializes neither, unless a backing field is marked with
                    // [field: SerializeField].
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.Name.EndsWith("k__BackingField");
                    if (!serialized || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copyArr = (Array)arr.Clone();
                for (int i = 0; i < copyArr.Length; i++) copyArr.SetValue(Remap(arr.GetValue(i), map), i);
                return copyArr;
            }
            // Any other value is shared rather than copied. A list, or a plain serializable
            // object, ends up as the same instance in the original and the clone, and a list's
            // elements are not remapped. Unity's Instantiate gives the clone its own copy with
            // references remapped.
            return value;
        }
    }
}
