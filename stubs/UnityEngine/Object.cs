// Stand-in for UnityEngine (engine core): Object with Unity's null, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal int id = ++ids;
        internal string _name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.go?._name : _name;
            set { if (this is Component c) c.go._name = value; else _name = value; }
        }

        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A destroyed Object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || a.destroyed) return b is null || b.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        internal Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++ids; return o; }

        public static T Instantiate<T>(T original) where T : Object
        {
            var t = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return (T)Cloner.Clone(original, null, false, t ? t.position : default, t ? t.rotation : Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Clone(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var t = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return (T)Cloner.Clone(original, parent, !worldPositionStays, t ? t.position : default, t ? t.rotation : Quaternion.identity);
        }

        public static void Destroy(Object obj)
        {
            if (obj && !Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            if (g) g.transform.root.go.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            // Only components are gathered, so FindObjectsOfType<GameObject> gives an empty array
            // in this stub, unlike Unity, which returns the active GameObjects.
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is T t && !c.destroyed) r.Add(t);
            return r.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var a = FindObjectsOfType<T>();
            return a.Length > 0 ? a[0] : null;
        }
    }
}
