// Stand-in for the Unity engine (UnityEngine): GameObject, a named node holding components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isAsset;        // a prefab root made by EngineHost.CreatePrefabRoot (not in the scene)
        internal bool dontDestroy;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, Transform transformOverride = null)
        {
            this.name = name;
            isAsset = asset;
            Transform t = transformOverride ?? new Transform();
            t.gameObject = this;
            components.Add(t);
            SceneGraph.AddRoot(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && InScene && ActiveChain;
        internal bool ActiveChain
        {
            get { for (Transform t = transform; t != null; t = t.parentT) if (!t.gameObject.activeSelfFlag) return false; return true; }
        }
        internal bool InScene => !transform.root.gameObject.isAsset;

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            activeSelfFlag = value;
            Lifecycle.Refresh(this);
        }

        /// <summary>
        /// Compares plain strings; Unity reports an error when the tag is not defined in the
        /// project, while here any string just compares.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                foreach (Transform r in SceneGraph.Roots())
                    if (r.name == parts[0] && r.gameObject.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? r.Find(parts[1]) : r;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (GameObject go in SceneGraph.AllObjects(false)) if (go.name == name) return go;
            return null;
        }
        /// <summary>
        /// An undefined tag gives null here, while Unity throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in SceneGraph.AllObjects(false)) if (go.tag == tag) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in SceneGraph.AllObjects(false)) if (go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Lifecycle.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public Component GetComponent(string type) { foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (c is T t && !c.destroyed) l.Add(t); return l.ToArray(); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T t in Collect<T>(this, includeInactive, true)) return t;
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(this, includeInactive, false).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        // Depth-first: the object itself always, children while active (or all with includeInactive).
        static List<T> Collect<T>(GameObject root, bool includeInactive, bool first)
        {
            var list = new List<T>();
            void Walk(Transform t, bool self)
            {
                // The root's own components are collected even when it is inactive, while Unity's
                // GetComponentInChildren without includeInactive returns a component only from an
                // active object.
                if (!self && !includeInactive && !t.gameObject.activeInHierarchy) return;
                foreach (Component c in t.gameObject.components)
                    if (c is T x && !c.destroyed) { list.Add(x); if (first) return; }
                foreach (Transform ch in t.children.ToArray()) { if (first && list.Count > 0) return; Walk(ch, false); }
            }
            Walk(root.transform, true);
            return list;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;   // messages are not sent to inactive objects
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args;
                    if (ps.Length == 0) args = new object[0];
                    else if (ps.Length == 1 && ps[0].ParameterType == typeof(object[])) args = new object[] { new object[] { value } };
                    else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) args = new object[] { value };
                    else continue;
                    found = true;
                    Lifecycle.Call(c, () => m.Invoke(c, args));
                    break;
                }
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
