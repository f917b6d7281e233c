// Stand-in for Unity's object model: Object (with the engine's null), GameObject, Component,
// Behaviour and Instantiate / Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name = string.Empty;
        internal bool destroyed;
        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Takes effect at the end of the frame (after t seconds when t is given).</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (IsNull(obj)) return;
            Engine.destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            // Moves the root of whatever hierarchy the object sits in, while Unity applies
            // DontDestroyOnLoad only to root objects and just warns for a child.
            if (go != null) go.transform.root.gameObject.scene = Engine.persistentScene;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Engine.Clone(original, null);
            Transform t = copy is Component ? ((Component)(Object)copy).transform : ((GameObject)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.activeInHierarchy)
                {
                    T c = go.GetComponent<T>();
                    if (c != null) return c;
                }
            return null;
        }
    }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get { return Host.BuildOrder.IndexOf(name); } }
        public bool IsValid() { return handle != 0; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true;
        internal Scene scene;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = Engine.creationScene;
            Engine.objects.Add(this);
            // Every object gets a RectTransform, unlike Unity, which gives a plain Transform to
            // objects outside UI, so code checking for a RectTransform finds one on every object
            // here.
            var t = new RectTransform();
            Attach(t);
            foreach (Type c in components) AddComponent(c);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        void Attach(Component c)
        {
            c.m_gameObject = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour && activeInHierarchy) Engine.Awaken((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }


        /// <summary>Calls every method of that name on the object's scripts, private ones too.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                Engine.Call(c, m, ps.Length == 0 ? new object[0] : new object[] { value });
            }
            if (!found)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>By name, or by a path from a root such as "Canvas/Particles"; active objects only.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (parts.Length == 1 || !name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Returns null for an undefined tag, as for any tag with no active match, whereas
            // Unity throws when the tag is not defined.
            return Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }
    }

    public class ExecuteInEditMode : Attribute { }
    public class SerializeField : Attribute { }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform c in t.children.ToArray()) Collect(c, list, includeInactive);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy)
                    Engine.CallMessage(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
    }
}
