// Stand-in for UnityEngine (engine core): Instantiate's deep copy of a GameObject hierarchy (Unity serialization rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly Asm = typeof(Object).Assembly;
        static readonly Dictionary<Type, (FieldInfo f, bool engine)[]> cache = new Dictionary<Type, (FieldInfo, bool)[]>();
        static readonly HashSet<Type> stops = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        internal static Object Clone(Object original, Transform parent, bool keepLocal, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var o = original.Copy();
                o._name = original._name + "(Clone)";
                if (o is ScriptableObject so) Engine.scriptables.Add(so);
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Tree(src, map);
            root.selfActive = false;
            root._name = src._name + "(Clone)";
            foreach (var kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
            var rt = root.transform;
            if (keepLocal) rt.Attach(parent);
            else
            {
                rt.lp = pos; rt.lr = rot;
                if (parent) rt.SetParent(parent, true);
            }
            root.SetActive(src.selfActive);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject Tree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s._name, s.transform is RectTransform) { tag = s.tag, layer = s.layer, selfActive = s.selfActive };
            var st = s.transform; var gt = g.transform;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            map[s] = g; map[st] = gt;
            foreach (var c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var k in st.kids) if (!k.go.destroyed) Tree(k.go, map).transform.Attach(gt);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            foreach (var (f, e) in Fields(from.GetType()))
            {
                var v = Copy(f.GetValue(from), map, e, 0);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        // Unity's rule for game code: public or [SerializeField], not [NonSerialized]/readonly/const.
        // Fields of the engine's own stand-in types stand for native state: all copied but [NonSerialized] ones.
        static (FieldInfo, bool)[] Fields(Type t)
        {
            if (cache.TryGetValue(t, out var r)) return r;
            var l = new List<(FieldInfo, bool)>();
            for (var b = t; b != null && !stops.Contains(b); b = b.BaseType)
                foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool e = b.Assembly == Asm && b.Namespace is "UnityEngine" or "UnityEngine.UI" or "UnityEngine.EventSystems" or "UnityEngine.Events";
                    if (e || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly) l.Add((f, e));
                }
            return cache[t] = l.ToArray();
        }

        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            foreach (var (f, _) in Fields(t)) if (!Plain(f.FieldType)) return false;
            return true;
        }

        static object Copy(object v, Dictionary<object, object> map, bool engine, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (v is string) return v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is Delegate d) return engine ? Remap(d, map) : Skip;
            if (depth > 10) return engine ? v : Skip;
            if (v is Array a)
            {
                if (a.Rank != 1) return engine ? v : Skip;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = Copy(a.GetValue(i), map, engine, depth + 1); if (x != Skip) n.SetValue(x, i); }
                return n;
            }
            // Unity does not serialize dictionaries, so its clone keeps the field's initial value;
            // here a public or [SerializeField] dictionary is copied entry by entry.
            if (v is IDictionary dict)
            {
                var n = (IDictionary)New(t);
                foreach (DictionaryEntry e in dict)
                {
                    var k = Copy(e.Key, map, engine, depth + 1); var x = Copy(e.Value, map, engine, depth + 1);
                    if (k != Skip) n[k] = x == Skip ? null : x;
                }
                return n;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in list) { var x = Copy(e, map, engine, depth + 1); n.Add(x == Skip ? null : x); }
                return n;
            }
            // Unity serializes a custom struct only when it is marked [Serializable]; here every
            // struct value is copied, marked or not.
            if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == Asm && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
            {
                if (Plain(t)) return v;
                var n = t.IsValueType ? RuntimeHelpers.GetObjectValue(v) : New(t);
                foreach (var (f, e) in Fields(t))
                {
                    var x = Copy(f.GetValue(v), map, engine || e, depth + 1);
                    if (x != Skip) f.SetValue(n, x);
                }
                return n;
            }
            return engine ? v : Skip;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // Persistent listeners follow the clone: a target inside the cloned hierarchy becomes its clone.
        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate r = null;
            foreach (var x in d.GetInvocationList())
                r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
            return r;
        }
    }
}
