// Stand-in for the Unity engine: objects, components, game objects and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string m_name;
        internal bool m_destroyed;

        public string name
        {
            get { return this is Component c && c.m_gameObject is not null ? c.m_gameObject.m_name : m_name; }
            set { if (this is Component c && c.m_gameObject is not null) c.m_gameObject.m_name = value; else m_name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o is null) && !o.m_destroyed; }
        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && m_destroyed); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return EngineLoop.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original); }
        public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineLoop.AllActive())
                foreach (var c in go.m_components)
                    if (c is T t) return t;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        /// <summary>
        /// Setting enabled only stores the flag in this stub; Unity also calls OnEnable or
        /// OnDisable on an active object.
        /// </summary>
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal Coroutine m_waitingOn;
        internal int m_resumeFrame;
        internal bool m_done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { m_routine = routine, m_owner = this };
            EngineLoop.StartCoroutine(co);
            return co;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_isAsset;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            EngineLoop.OnCreated(this);
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return m_active && (m_transform.parent is null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Turning an object off here only clears the flag, while Unity also calls OnDisable on
            // its enabled behaviours.
            m_active = value;
            if (value && activeInHierarchy) EngineLoop.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // As in Unity, gameObject is not set while the constructor runs; it is from Awake on.
        public Component AddComponent(Type type)
        {
            var c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(c, null);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb && EngineLoop.CanAwake(this)) EngineLoop.Awake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public Component[] GetComponents() { return m_components.ToArray(); }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.AllActive()) if (go.m_name == name) return go;
            return null;
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (ReferenceEquals(m_parent, value)) return;
                if (m_parent is null) EngineLoop.RemoveRoot(gameObject);
                else m_parent.m_children.Remove(this);
                m_parent = value;
                if (value is null) EngineLoop.AddRoot(gameObject);
                else value.m_children.Add(this);
                if (gameObject.activeInHierarchy) EngineLoop.AwakeTree(gameObject);
            }
        }

        /// <summary>
        /// Searches only direct children by exact name, while Unity's Transform.Find also takes a
        /// '/' path to deeper children.
        /// </summary>
        public Transform Find(string name)
        {
            foreach (var t in m_children) if (!t.m_destroyed && t.gameObject.m_name == name) return t;
            return null;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
