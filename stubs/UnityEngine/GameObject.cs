// Stand-in for UnityEngine (engine core): GameObject (components, activation, tags).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, assetRoot, keep, dying;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            _name = name;
            Attach(transform = rect ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
        }

        public bool activeSelf => selfActive;
        // Assets (Engine.Prefab hierarchies) are never active in the hierarchy, as prefab assets in Unity.
        public bool activeInHierarchy => selfActive && !destroyed && (transform.par == null ? !assetRoot : transform.par.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.Register(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && !r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t == typeof(RectTransform) && !(transform is RectTransform)) SwapToRect();
                return transform;
            }
            var c = (Component)Activator.CreateInstance(t, true);
            Attach(c);
            if (c is MonoBehaviour b) Engine.Refresh(b);
            return c;
        }

        void SwapToRect()
        {
            var o = transform; var n = new RectTransform { go = this, lp = o.lp, lr = o.lr, ls = o.ls };
            comps[comps.IndexOf(o)] = n;
            if (o.par != null) o.par.kids[o.par.kids.IndexOf(o)] = n;
            n.par = o.par;
            foreach (var k in o.kids) { k.par = n; n.kids.Add(k); }
            o.destroyed = true;
            transform = n;
        }

        public Component GetComponent(Type t)
        {
            foreach (var c in comps) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (!c.destroyed && c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in comps) if (!c.destroyed && c is T t) r.Add(t);
            return r.ToArray();
        }

        // The object itself is searched even when inactive; inactive children (and their subtrees) are skipped.
        public T GetComponentInChildren<T>()
        {
            var a = GetComponentsInChildren<T>();
            return a.Length > 0 ? a[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, r, includeInactive);
            return r.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> r, bool all)
        {
            foreach (var c in g.comps) if (!c.destroyed && c is T t) r.Add(t);
            foreach (var k in g.transform.kids) if (!k.go.destroyed && (all || k.go.selfActive)) Collect(k.go, r, all);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.par)
                if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// An undefined tag just gives an empty array in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var g in Engine.objects) if (!g.destroyed && g.tag == tag && g.activeInHierarchy) r.Add(g);
            return r.ToArray();
        }

        /// <summary>
        /// An undefined tag gives null here, whereas Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            var a = FindGameObjectsWithTag(tag);
            return a.Length > 0 ? a[0] : null;
        }
    }
}
