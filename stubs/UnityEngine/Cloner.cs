// Stand-in for the Unity engine (UnityEngine): Instantiate's hierarchy copy. Component fields are copied by
// reflection; references to objects inside the copied hierarchy are pointed at their copies (also inside
// arrays, lists, dictionaries, [Serializable] classes and delegates whose target is a copied component).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Clone(Object original, Transform parent, bool worldSpace, bool noRefresh = false)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A plain asset (TextAsset, Sprite...): shallow copy.
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(), original.GetType(), typeof(object));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            Lifecycle.suspended++;
            GameObject clone;
            try
            {
                clone = CloneTree(srcGo.transform, null, map, pairs);
                foreach (var (from, to) in pairs) CopyComponent(from, to, map);
                Transform ct = clone.transform, st = srcGo.transform;
                clone.name = srcGo.name + "(Clone)";
                clone.isAsset = false;
                if (parent != null)
                {
                    SceneGraph.RemoveRoot(ct);
                    ct.parentT = parent;
                    parent.children.Add(ct);
                    if (worldSpace) { ct.position = st.position; ct.rotation = st.rotation; }
                }
                else if (st.parentT != null) { ct.position = st.position; ct.rotation = st.rotation; ct.localScale = st.lossyScale; }
            }
            finally { Lifecycle.suspended--; }
            if (!noRefresh) Lifecycle.Refresh(clone);
            return (Object)map[original];
        }

        static GameObject CloneTree(Transform src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject sg = src.gameObject;
            var t = (Transform)Activator.CreateInstance(src.GetType(), true);
            var g = new GameObject(sg.name, false, t) { tag = sg.tag, layer = sg.layer, activeSelfFlag = sg.activeSelfFlag };
            map[sg] = g;
            map[src] = t;
            t.CopyLocal(src);
            pairs.Add((src, t));
            foreach (Component c in sg.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            if (parent != null)
            {
                SceneGraph.RemoveRoot(t);
                t.parentT = parent;
                parent.children.Add(t);
            }
            foreach (Transform ch in src.children) if (!ch.destroyed) CloneTree(ch, t, map, pairs);
            return g;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
            CopyFields(from, to, map, from.GetType(), null);
        }

        /// <summary>
        /// Unity copies only serialized fields; here a component gets every instance field except
        /// [NonSerialized] ones, private fields without [SerializeField] included, and a
        /// [Serializable] class or plain asset gets even its [NonSerialized] fields.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map, Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(Object) && !(stop == null && engineBases.Contains(t)); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) || stop != null) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (map.TryGetValue(v, out object done)) return done;
            // Delegates, and below them dictionaries, are copied with references remapped, though
            // Unity's serializer keeps neither.
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                    result = Delegate.Combine(result, one.Target is Object target && map.TryGetValue(target, out object nt)
                        ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
                return map[v] = result;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && v is IList list && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in list) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsGenericType && v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            string asm = t.Assembly.GetName().Name;
            bool ours = !(asm.StartsWith("System") || asm == "mscorlib" || asm == "netstandard");
            if (ours && (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine.Events"))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map, t, typeof(object));
                return n;
            }
            return v;   // other objects are shared, as Unity would not copy them either
        }
    }
}
