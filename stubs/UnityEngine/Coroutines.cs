// Stand-in for UnityEngine (engine core): coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double end;
        /// <summary>
        /// Unity measures this wait in real wall-clock time. Here it ends on the simulated unscaled
        /// clock, which advances one FrameStep per Engine.Frame however long the frame really
        /// takes.
        /// </summary>
        public WaitForSecondsRealtime(float time) { end = Time.ut + time; }
        public override bool keepWaiting => Time.ut + 1e-6 < end;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        readonly Func<bool> check;
        internal float prog;
        internal bool finished;
        internal string scene;

        // Stand-in only: an operation that is done when isDone says so (e.g. a web request).
        public AsyncOperation(Func<bool> isDone) { check = isDone; }
        internal AsyncOperation() { }

        public bool isDone => check != null ? check() : finished;
        public float progress => check != null ? (check() ? 1f : 0f) : prog;
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal const int Fixed = 0, Normal = 1, EndOfFrame = 2;
        internal static int endStarted = -1;

        internal static Coroutine Start(MonoBehaviour b, IEnumerator e)
        {
            var c = new Coroutine { owner = b, routine = e };
            all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour b, IEnumerator e)
        {
            foreach (var c in all) if (ReferenceEquals(c.owner, b) && (e == null || c.routine == e)) c.done = true;
        }

        // Runs the routine up to its next yield that has to wait.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception ex) { Engine.Report(ex); more = false; }
                if (!more)
                {
                    // A routine waiting on this one resumes at once, as in Unity.
                    c.done = true;
                    foreach (var p in all.ToArray()) if (p.wait == c && !p.done) Step(p);
                    return;
                }
                if (c.done) return;
                var w = c.routine.Current;
                c.frame = Time.frameCount;
                if (w is WaitForSeconds s) c.until = Time.t + s.seconds;
                else if (w is WaitForEndOfFrame) c.until = endStarted == Time.frameCount ? Time.frameCount + 1 : Time.frameCount;
                else if (w is IEnumerator e && !(w is CustomYieldInstruction)) w = Start(c.owner, e);
                c.wait = w;
                try { if (w is Coroutine n ? !n.done : !(w is CustomYieldInstruction y) || y.keepWaiting) return; }
                catch (Exception ex) { Engine.Report(ex); c.done = true; }
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            var w = c.wait;
            if (w is Coroutine n && n.done) return true;
            if (w is WaitForEndOfFrame) return phase == EndOfFrame && Time.frameCount >= c.until;
            if (c.frame >= Time.frameCount) return false;
            if (w is WaitForFixedUpdate) return phase == Fixed;
            if (phase != Normal) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.t + 1e-6 >= c.until;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation a: return a.isDone;
                case Coroutine _: return false;
                default: return true;
            }
        }

        internal static void Resume(int phase)
        {
            if (phase == EndOfFrame) endStarted = Time.frameCount;
            foreach (var c in all.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                bool r;
                try { r = Ready(c, phase); }
                catch (Exception ex) { Engine.Report(ex); c.done = true; continue; }
                if (r) Step(c);
            }
            all.RemoveAll(c => c.done);
        }
    }
}
