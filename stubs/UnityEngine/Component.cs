// Stand-in for UnityEngine (engine core): Component, Behaviour, MonoBehaviour, ScriptableObject and the message table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b) Engine.Refresh(b);
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started;
        Messages msgs;
        internal Messages M => msgs ??= Messages.Of(GetType());

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopAllCoroutines() => Coroutines.Stop(this, null);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { Engine.scriptables.Add(this); }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// This only constructs the object; Unity's CreateInstance also calls the new object's
        /// Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public static class Resources
    {
        // Every live instance, assets (prefabs, ScriptableObjects) and inactive objects included.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var s in Engine.scriptables) if (!s.destroyed && s is T t) r.Add(t);
            foreach (var g in Engine.objects)
            {
                if (g.destroyed) continue;
                if (g is T gt) r.Add(gt);
                foreach (var c in g.comps) if (!c.destroyed && c is T t) r.Add(t);
            }
            return r.ToArray();
        }
    }

    // The lifecycle methods of a behaviour type, found by name (any access, declared here or in a base class).
    sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        /// <summary>
        /// Unity sends more messages than this table lists; there is no entry here for others such
        /// as OnCollisionEnter2D, OnBecameVisible or OnApplicationQuit.
        /// </summary>
        internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy,
            OnApplicationPause, OnTriggerEnter2D, OnTriggerStay2D, OnTriggerExit2D, OnBecameInvisible;

        internal static Messages Of(Type t)
        {
            if (cache.TryGetValue(t, out var m)) return m;
            m = new Messages();
            foreach (var f in typeof(Messages).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                var ps = f.Name == "OnApplicationPause" ? new[] { typeof(bool) }
                    : f.Name.StartsWith("OnTrigger") ? new[] { typeof(Collider2D) } : Type.EmptyTypes;
                f.SetValue(m, Find(t, f.Name, ps));
            }
            return cache[t] = m;
        }

        static MethodInfo Find(Type t, string n, Type[] ps)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var mi = t.GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, ps, null);
                if (mi != null) return mi;
            }
            return null;
        }
    }
}
