// Stand-in for DOTween (DG.Tweening): the global settings and the list of live tweens, ticked by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Updating += Update;
            Engine.Resetting += () => {
                foreach (var t in tweens) t.active = false;
                tweens.Clear();
                defaultAutoPlay = AutoPlay.All;
            };
        }

        internal static T Add<T>(T t) where T : Tween
        {
            // A tween of an object that was deactivated (e.g. returned to a pool) belongs to its former life:
            // a new tween on the same transform ends it.
            foreach (var o in tweens)
                if (o.stale && (object)o.target == t.target) o.active = false;
            tweens.Add(t);
            t.playing = defaultAutoPlay == AutoPlay.All || defaultAutoPlay == AutoPlay.AutoPlayTweeners;
            return t;
        }

        static void Update()
        {
            int n = tweens.Count;
            for (int i = 0; i < n; i++)
            {
                try { tweens[i].Tick(); }
                catch (Exception e) { Engine.Report(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static int ForTarget(Component c, Func<Tween, bool> f)
        {
            var tr = c.transform;
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && (object)t.target == tr && f(t)) n++;
            return n;
        }
    }
}
