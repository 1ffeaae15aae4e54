// Stand-in for the Unity engine (UnityEngine): the scene's root list and lifecycle calls (Awake, OnEnable, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// SceneGraph keeps the root transforms and walks them depth-first, skipping destroyed
    /// transforms, assets and, unless asked, inactive subtrees. Lifecycle finds message methods by
    /// reflection and caches the result per type and name. It sends Awake, OnEnable and OnDisable
    /// from the flags each behaviour keeps, so Refresh after an activation change sends only the
    /// messages still owed. While suspended is above zero, refreshes are queued in deferred when
    /// that list exists. DestroyNow ends every behaviour in a tree with OnDisable and OnDestroy,
    /// then unlinks the tree's top and marks all objects and components destroyed.
    /// </summary>
    internal static class SceneGraph
    {
        // Every root transform, prefab roots included (those are skipped by the scene queries).
        internal static readonly List<Transform> roots = new List<Transform>();

        internal static void AddRoot(Transform t) { if (!roots.Contains(t)) roots.Add(t); }
        internal static void RemoveRoot(Transform t) => roots.Remove(t);
        internal static List<Transform> RootList(Transform t) => roots;

        internal static List<Transform> Roots()
        {
            var l = new List<Transform>();
            foreach (Transform t in roots) if (!t.destroyed && !t.gameObject.isAsset) l.Add(t);
            return l;
        }

        // Scene objects depth-first in hierarchy (draw) order; inactive subtrees skipped unless asked.
        internal static List<GameObject> AllObjects(bool includeInactive)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                if (t.destroyed || (!includeInactive && !t.gameObject.activeSelfFlag)) return;
                list.Add(t.gameObject);
                foreach (Transform c in t.children) Walk(c);
            }
            foreach (Transform r in Roots()) Walk(r);
            return list;
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects(false))
                foreach (Component c in go.components) if (c is MonoBehaviour m) list.Add(m);
            return list;
        }
    }

    internal static class Lifecycle
    {
        internal static int suspended;   // > 0 while a scene builder runs or a clone is made
        internal static List<GameObject> deferred;   // while a scene builder runs: activations to replay in order
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type x = t; x != null && m == null && x != typeof(MonoBehaviour); x = x.BaseType)
                m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        // Calls a message (Awake, Start, Update...) if the behaviour has it; a returned IEnumerator becomes a coroutine.
        internal static void Message(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return;
            Call(b, () =>
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator e) b.StartCoroutine(e);
            });
        }

        internal static void Call(Object context, Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) when (e.InnerException != null) { Debug.LogException(e.InnerException, context); }
            catch (Exception e) { Debug.LogException(e, context); }
        }

        internal static void Refresh(GameObject go)
        {
            if (suspended > 0) { Defer(go); return; }
            if (!Object.Alive(go)) return;
            foreach (Component c in go.components.ToArray()) RefreshComponent(c);
            foreach (Transform ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        // Remembers an activation that would have run callbacks now (the object is active).
        static void Defer(GameObject go)
        {
            if (deferred != null && Object.Alive(go) && go.activeInHierarchy) deferred.Add(go);
        }

        internal static void RefreshComponent(Component c)
        {
            if (suspended > 0) { Defer(c.gameObject); return; }
            if (!(c is MonoBehaviour b) || b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken) { b.awoken = true; Message(b, "Awake"); active = b.gameObject.activeInHierarchy && !b.destroyed; }
            if (active && b.enabledFlag && !b.onEnabled) { b.onEnabled = true; Message(b, "OnEnable"); }
            else if ((!active || !b.enabledFlag) && b.onEnabled) { b.onEnabled = false; Message(b, "OnDisable"); }
            if (!active && b.coroutines.Count > 0) b.StopAllCoroutines();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go) { DestroyTree(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is Component c)
            {
                Ending(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void Ending(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            b.StopAllCoroutines();
            b.invokes.Clear();
            if (b.onEnabled) { b.onEnabled = false; Message(b, "OnDisable"); }
            if (b.awoken) Message(b, "OnDestroy");
        }

        static void DestroyTree(GameObject go)
        {
            var all = new List<GameObject>();
            void Collect(Transform t) { all.Add(t.gameObject); foreach (Transform c in t.children) Collect(c); }
            Collect(go.transform);
            foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) Ending(c);
            Transform tr = go.transform;
            if (tr.parentT != null) tr.parentT.children.Remove(tr); else SceneGraph.RemoveRoot(tr);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }
    }
}
