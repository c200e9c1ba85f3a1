// Stand-in for DOTween (DG.Tweening): path tweens through waypoints (Linear or CatmullRom), their options and look-at.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }

    public struct VectorOptions : IPlugOptions
    {
        public AxisConstraint axisConstraint;
    }

    public struct PathOptions : IPlugOptions
    {
        public PathMode mode;
        public OrientType orientType;
        public bool isClosedPath;
        public float lookAhead;
        public Vector3 lookAtPosition;
        public Transform lookAtTransform;
        public Vector3 forward, up;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly PathType type;
        readonly Vector3[] wps;
        readonly int resolution;
        Vector3[] pts;  // samples along the path
        float[] cum;    // arc length at each sample
        int[] wpAt;     // sample index of each waypoint
        internal bool closed;
        internal Vector3 shift; // last point minus first, for Incremental loops

        internal Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            wps = (Vector3[])waypoints.Clone();
            resolution = subdivisionsXSegment;
        }

        internal float Length => cum[cum.Length - 1];
        internal int Waypoints => closed ? wpAt.Length - 1 : wpAt.Length;

        // The tween's start position is the first point; a closed path returns to it. Repeated points
        // (e.g. a start on the first waypoint) share one spot, so the curve makes no loop there.
        internal void Build(Vector3 start, bool close)
        {
            closed = close;
            var w = new List<Vector3> { start };
            w.AddRange(wps);
            if (close) w.Add(start);
            var u = new List<Vector3>();
            wpAt = new int[w.Count];
            int r = type == PathType.CatmullRom ? Math.Max(1, resolution) : 1;
            for (int i = 0; i < w.Count; i++)
            {
                if (u.Count == 0 || u[u.Count - 1] != w[i]) u.Add(w[i]);
                wpAt[i] = (u.Count - 1) * r;
            }
            int n = u.Count;
            pts = new Vector3[(n - 1) * r + 1];
            for (int i = 0; i < n - 1; i++)
            {
                Vector3 p0 = i > 0 ? u[i - 1] : close && n > 2 ? u[n - 2] : u[0] * 2 - u[1];
                Vector3 p3 = i + 2 < n ? u[i + 2] : close && n > 2 ? u[1] : u[n - 1] * 2 - u[n - 2];
                for (int j = 0; j < r; j++) pts[i * r + j] = CatmullRom(p0, u[i], u[i + 1], p3, j / (float)r);
            }
            pts[pts.Length - 1] = u[n - 1];
            cum = new float[pts.Length];
            for (int i = 1; i < pts.Length; i++) cum[i] = cum[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
            shift = u[n - 1] - u[0];
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return (p1 * 2 + (p2 - p0) * t + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * t2 + (p1 * 3 - p0 - p2 * 3 + p3) * t3) * 0.5f;
        }

        internal Vector3 At(float s)
        {
            if (pts.Length == 1 || s <= 0) return pts[0];
            if (s >= Length) return pts[pts.Length - 1];
            int k = Array.BinarySearch(cum, s);
            if (k >= 0) return pts[k];
            k = ~k;
            float seg = cum[k] - cum[k - 1];
            return Vector3.Lerp(pts[k - 1], pts[k], seg > 0 ? (s - cum[k - 1]) / seg : 0);
        }

        // Direction of travel at s, looking d ahead (d < 0: travelling back).
        internal Vector3 Ahead(float s, float d)
        {
            float s2 = s + d, L = Length;
            if (closed) return At(((s2 % L) + L) % L) - At(s);
            return s2 > L || s2 < 0 ? At(s) - At(s - d) : At(s2) - At(s);
        }

        // The last waypoint reached at s: forward, the last one at or before s; back, the first at or after s.
        internal int WaypointAt(float s, bool back)
        {
            int k = back ? wpAt.Length - 1 : 0;
            for (int i = 0; i < wpAt.Length; i++)
            {
                float c = cum[wpAt[i]];
                if (!back && c <= s) k = i;
                if (back && c >= s) { k = i; break; }
            }
            return Math.Min(k, Waypoints - 1);
        }
    }
}

namespace DG.Tweening.Core
{
    sealed class PathTween : TweenerCore<Vector3, Path, PathOptions>
    {
        int lastWp = -1;

        internal PathTween(Transform target, bool local, Path path, float duration, PathMode mode) : base(target, local, duration)
        {
            endValue = path;
            plugOptions.mode = mode;
            plugOptions.up = Vector3.up;
        }

        internal override void Startup()
        {
            startValue = Get();
            endValue.Build(startValue, plugOptions.isClosedPath);
        }

        internal override float Length() => endValue.Length;

        internal override void Wrap(bool restart)
        {
            if (restart || loopType != LoopType.Yoyo) lastWp = -1;
        }

        internal override void Apply(float e, int loop, bool back)
        {
            Path p = endValue;
            float s = Math.Clamp(e, 0, 1) * p.Length;
            Set(p.At(s) + p.shift * loop);
            var o = plugOptions;
            if (o.orientType == OrientType.ToPath && p.Length > 0)
                Face(p.Ahead(s, Math.Max(o.lookAhead, 0.0001f) * p.Length * (back ? -1 : 1)), false);
            else if (o.orientType == OrientType.LookAtPosition)
                Face(o.lookAtPosition - Get(), false);
            else if (o.orientType == OrientType.LookAtTransform && o.lookAtTransform != null)
                Face(o.lookAtTransform.position - target.position, true);
            int k = p.WaypointAt(s, back);
            while (lastWp != k)
            {
                lastWp += lastWp < k ? 1 : -1;
                if (!mute) onWaypointChange?.Invoke(lastWp);
            }
        }

        // TopDown2D turns about Z so the forward axis (or up, when forward is along Z) points along dir.
        void Face(Vector3 dir, bool world)
        {
            if (dir.x * dir.x + dir.y * dir.y + dir.z * dir.z < 1e-10f) return;
            Quaternion q;
            var o = plugOptions;
            if (o.mode == PathMode.TopDown2D)
            {
                Vector3 f = o.forward.x == 0 && o.forward.y == 0 ? Vector3.up : o.forward;
                q = Quaternion.Euler(0, 0, (MathF.Atan2(dir.y, dir.x) - MathF.Atan2(f.y, f.x)) * 180 / MathF.PI);
            }
            else q = Quaternion.LookRotation(dir, o.up);
            if (world || !local) target.rotation = q; else target.localRotation = q;
        }
    }
}
