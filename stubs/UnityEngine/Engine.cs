// Stand-in for UnityEngine (engine core): the simulated frame loop and its host API (stand-in only), the registry, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        public static event Action Resetting;
        public static event Action Updating;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Renderer> renderers = new List<Renderer>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Task> tracked = new List<Task>();

        public static GameObject Prefab(string name) => new GameObject(name) { assetRoot = true };

        public static void Track(Task t) { lock (tracked) tracked.Add(t); }

        public static void Frame()
        {
            Task[] wait;
            lock (tracked) { tracked.RemoveAll(x => x.IsCompleted); wait = tracked.ToArray(); }
            if (wait.Length > 0) try { Task.WaitAll(wait, 1000); } catch (Exception) { }
            Time.Advance();
            Input.BeginFrame();
            SceneManager.Step();
            foreach (var b in behaviours.ToArray())
                if (b.on && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Send(b, b.M.Start) is IEnumerator e) b.StartCoroutine(e);
                }
            // Unity runs FixedUpdate as many times as fixed steps fit into the scaled frame time.
            // Here it runs exactly once per frame whenever deltaTime is above zero, so at
            // timeScale 2 it runs half as often as Unity would, and not at all at timeScale 0.
            if (Time.deltaTime > 0)
            {
                Each(m => m.FixedUpdate);
                Physics2D.Step();
                Coroutines.Resume(Coroutines.Fixed);
            }
            Each(m => m.Update);
            if (Updating != null)
                foreach (Action h in Updating.GetInvocationList())
                    try { h(); } catch (Exception ex) { Report(ex); }
            Coroutines.Resume(Coroutines.Normal);
            Each(m => m.LateUpdate);
            Renderer.CheckVisibility();
            Coroutines.Resume(Coroutines.EndOfFrame);
            while (pendingDestroy.Count > 0)
            {
                var a = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in a) DestroyNow(o);
            }
            Input.EndFrame();
            objects.RemoveAll(x => x.destroyed);
            scriptables.RemoveAll(x => x.destroyed);
            behaviours.RemoveAll(x => x.destroyed);
            colliders.RemoveAll(x => x.destroyed);
            renderers.RemoveAll(x => x.destroyed);
            cameras.RemoveAll(x => x.destroyed);
        }

        public static void Run(float seconds)
        {
            double end = Time.ut + seconds - 1e-6;
            while (Time.ut < end) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60)
        {
            double end = Time.ut + maxSeconds - 1e-6;
            while (!condition())
            {
                if (Time.ut >= end) return false;
                Frame();
            }
            return true;
        }

        // Sends OnApplicationPause(pause) to the behaviours of active objects, as when the app goes to the background.
        public static void SendApplicationPause(bool pause)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Send(b, b.M.OnApplicationPause, pause);
        }

        // Everything dies silently (no OnDisable/OnDestroy), so no game code runs against a half-torn world.
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            foreach (var s in scriptables) s.destroyed = true;
            objects.Clear(); scriptables.Clear(); behaviours.Clear(); colliders.Clear(); renderers.Clear(); cameras.Clear();
            pendingDestroy.Clear(); Coroutines.all.Clear(); Coroutines.endStarted = -1; Physics2D.contacts.Clear();
            lock (tracked) tracked.Clear();
            Time.Reset();
            Input.Reset();
            Screen.width = 720; Screen.height = 1280;
            Random.InitState(0);
            PlayerPrefs.Drop();
            Application.Reset();
            SceneManager.Reset();
            Errors.Clear();
            Resetting?.Invoke();
        }

        static void Each(Func<Messages, MethodInfo> pick)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.on || !b.started || b.destroyed) continue;
                var m = pick(b.M);
                if (m != null) Send(b, m);
            }
        }

        internal static object Send(MonoBehaviour b, MethodInfo m) => Invoke(b, m, null);
        internal static object Send(MonoBehaviour b, MethodInfo m, object arg) => Invoke(b, m, new[] { arg });

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
            Errors.Add(e);
        }

        internal static void Register(Component c)
        {
            switch (c)
            {
                case MonoBehaviour b: behaviours.Add(b); break;
                case Collider2D k: colliders.Add(k); break;
                case Renderer r: renderers.Add(r); break;
                case Camera cam: cameras.Add(cam); break;
            }
        }

        internal static void Refresh(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) Refresh(b);
            foreach (var k in g.transform.kids.ToArray()) Refresh(k.go);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and `enabled`.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || b.go.dying) return;
            if (!b.awoken && b.go.activeInHierarchy) { b.awoken = true; Send(b, b.M.Awake); }
            bool active = b.go.activeInHierarchy, want = !b.destroyed && b._enabled && active;
            if (want && !b.on) { b.on = true; Send(b, b.M.OnEnable); }
            else if (!want && b.on) { b.on = false; Send(b, b.M.OnDisable); }
            if (!active) Coroutines.Stop(b, null);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g) { DestroyTree(g); return; }
            if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.on) { b.on = false; Send(b, b.M.OnDisable); }
                    if (b.awoken) Send(b, b.M.OnDestroy);
                    Coroutines.Stop(b, null);
                }
                c.destroyed = true;
                c.go.comps.Remove(c);
                return;
            }
            o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            if (g.dying) return;
            var gos = new List<GameObject>();
            Gather(g, gos);
            var bs = new List<MonoBehaviour>();
            foreach (var x in gos) { x.dying = true; foreach (var c in x.comps) if (c is MonoBehaviour b) bs.Add(b); }
            foreach (var b in bs) if (b.on && !b.destroyed) { b.on = false; Send(b, b.M.OnDisable); }
            foreach (var b in bs) if (b.awoken && !b.destroyed) Send(b, b.M.OnDestroy);
            var t = g.transform;
            t.par?.kids.Remove(t);
            t.par = null;
            gos.Clear();
            Gather(g, gos);
            foreach (var x in gos)
            {
                x.destroyed = true;
                foreach (var c in x.comps) { c.destroyed = true; if (c is MonoBehaviour b) Coroutines.Stop(b, null); }
            }
        }

        static void Gather(GameObject g, List<GameObject> l)
        {
            l.Add(g);
            foreach (var k in g.transform.kids) Gather(k.go, l);
        }
    }

    public static class Time
    {
        internal static double t, ut;
        static float dt, udt;
        public static float time => (float)t;
        public static float deltaTime => dt;
        public static float unscaledDeltaTime => udt;
        /// <summary>
        /// Unity lets game code set fixedDeltaTime, and during FixedUpdate its deltaTime returns
        /// that value. Here fixedDeltaTime is read-only at FrameStep, and deltaTime keeps the
        /// scaled frame step for the whole frame.
        /// </summary>
        public static float fixedDeltaTime => Engine.FrameStep;
        /// <summary>
        /// Unity rejects a timeScale outside 0 to 100; this setter stores any value.
        /// </summary>
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Unity measures each frame's real duration. Here every frame lasts exactly FrameStep of
        /// unscaled time, so timing does not depend on how fast the host runs.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            udt = Engine.FrameStep;
            dt = udt * timeScale;
            ut += udt;
            t += dt;
        }

        internal static void Reset() { t = ut = 0; dt = udt = 0; timeScale = 1; frameCount = 0; }
    }
}
