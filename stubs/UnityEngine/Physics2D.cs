// Stand-in for UnityEngine (engine core): 2D colliders, trigger messages, Physics2D.Raycast; Rigidbody keeps its velocity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // World-space shape: 0 box (c, h), 1 circle (c, r), 2 polyline (pts); min/max is the bounding box.
    struct Shape
    {
        public int kind; public Vector2 c, h, min, max; public float r; public Vector2[] pts;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal bool Live => !destroyed && _enabled && go.activeInHierarchy;
        internal Vector2 Center => transform.TransformPoint(offset);
        internal virtual Shape Shape() => new Shape { c = Center, min = Center, max = Center };
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        // Rotation is ignored: the box stays axis-aligned; scale applies.
        internal override Shape Shape()
        {
            Vector3 s = transform.lossyScale; var c = Center;
            var h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
            return new Shape { kind = 0, c = c, h = h, min = c - h, max = c + h };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape Shape()
        {
            Vector3 s = transform.lossyScale; var c = Center;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            var h = new Vector2(r, r);
            return new Shape { kind = 1, c = c, r = r, min = c - h, max = c + h };
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Shape Shape()
        {
            var t = transform; var p = new Vector2[points.Length];
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < p.Length; i++)
            {
                p[i] = t.TransformPoint(points[i] + offset);
                min = new Vector2(Math.Min(min.x, p[i].x), Math.Min(min.y, p[i].y));
                max = new Vector2(Math.Max(max.x, p[i].x), Math.Max(max.y, p[i].y));
            }
            return new Shape { kind = 2, pts = p, min = min, max = max };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        internal static readonly Dictionary<long, (Collider2D a, Collider2D b)> contacts = new Dictionary<long, (Collider2D, Collider2D)>();

        // Nearest collider on the ray (triggers included; a ray starting inside a collider hits it at distance 0).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var d = direction.normalized;
            var hit = new RaycastHit2D();
            float best = distance;
            foreach (var col in Engine.colliders)
            {
                if (!col.Live || (layerMask & (1 << col.go.layer)) == 0) continue;
                float t = Ray(col.Shape(), origin, d);
                if (t >= 0 && t <= best) { best = t; hit = new RaycastHit2D { collider = col, point = origin + d * t, distance = t }; }
            }
            return hit;
        }

        static float Ray(Shape s, Vector2 o, Vector2 d)
        {
            if (s.kind == 0)
            {
                float t0 = 0, t1 = float.MaxValue;
                if (!Slab(o.x, d.x, s.min.x, s.max.x, ref t0, ref t1) || !Slab(o.y, d.y, s.min.y, s.max.y, ref t0, ref t1)) return -1;
                return t0;
            }
            if (s.kind == 1)
            {
                var m = o - s.c;
                float b = Vector2.Dot(m, d), c = m.sqrMagnitude - s.r * s.r;
                if (c <= 0) return 0;
                float disc = b * b - c;
                if (b > 0 || disc < 0) return -1;
                return -b - (float)Math.Sqrt(disc);
            }
            float best = -1;
            for (int i = 0; i + 1 < s.pts.Length; i++)
            {
                Vector2 a = s.pts[i], e = s.pts[i + 1] - a;
                float den = Cross(d, e);
                if (Math.Abs(den) < 1e-9f) continue;
                float t = Cross(a - o, e) / den, u = Cross(a - o, d) / den;
                if (t >= 0 && u >= 0 && u <= 1 && (best < 0 || t < best)) best = t;
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) (a, b) = (b, a);
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        // One fixed step: every overlapping pair of live colliders with a trigger among them gets Enter, then Stay, then Exit.
        internal static void Step()
        {
            var cols = Engine.colliders.FindAll(c => c.Live);
            var shapes = cols.ConvertAll(c => c.Shape());
            var now = new List<long>();
            var pairs = new Dictionary<long, (Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Any overlapping pair that includes a trigger gets messages in this stub,
                    // with no Rigidbody2D needed, unlike Unity, where one of the two must carry a
                    // Rigidbody2D.
                    if (!a.isTrigger && !b.isTrigger || a.go == b.go || !Overlap(shapes[i], shapes[j])) continue;
                    long k = a.id < b.id ? (long)a.id << 32 | (uint)b.id : (long)b.id << 32 | (uint)a.id;
                    now.Add(k); pairs[k] = (a, b);
                }
            foreach (var k in now)
            {
                var (a, b) = pairs[k];
                if (!a.Live || !b.Live) { pairs.Remove(k); continue; }
                bool stay = contacts.Remove(k);
                Func<Messages, MethodInfo> m = stay ? x => x.OnTriggerStay2D : x => x.OnTriggerEnter2D;
                Notify(a, b, m); Notify(b, a, m);
            }
            foreach (var (a, b) in contacts.Values) { Notify(a, b, x => x.OnTriggerExit2D); Notify(b, a, x => x.OnTriggerExit2D); }
            contacts.Clear();
            foreach (var kv in pairs) contacts[kv.Key] = kv.Value;
        }

        // Sent to every behaviour of the object, disabled ones included (as Unity does).
        static void Notify(Collider2D self, Collider2D other, Func<Messages, MethodInfo> pick)
        {
            if (self.destroyed || !self.go.activeInHierarchy) return;
            foreach (var c in self.go.comps.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) { var m = pick(b.M); if (m != null) Engine.Send(b, m, other); }
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y) return false;
            if (a.kind > b.kind) (a, b) = (b, a);
            if (a.kind == 0 && b.kind == 0) return true;
            if (a.kind == 0 && b.kind == 1) return (Clamp(b.c, a.min, a.max) - b.c).sqrMagnitude <= b.r * b.r;
            if (a.kind == 1 && b.kind == 1) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            for (int i = 0; i + 1 < b.pts.Length; i++)
            {
                Vector2 p = b.pts[i], q = b.pts[i + 1];
                if (a.kind == 0 && SegBox(p, q, a.min, a.max)) return true;
                if (a.kind == 1 && (Closest(p, q, a.c) - a.c).sqrMagnitude <= a.r * a.r) return true;
                if (a.kind == 2)
                    for (int j = 0; j + 1 < a.pts.Length; j++) if (SegSeg(p, q, a.pts[j], a.pts[j + 1])) return true;
            }
            return false;
        }

        static Vector2 Clamp(Vector2 p, Vector2 min, Vector2 max) =>
            new Vector2(Math.Max(min.x, Math.Min(max.x, p.x)), Math.Max(min.y, Math.Min(max.y, p.y)));

        static Vector2 Closest(Vector2 p, Vector2 q, Vector2 c)
        {
            var e = q - p; float l = e.sqrMagnitude;
            float t = l == 0 ? 0 : Math.Max(0, Math.Min(1, Vector2.Dot(c - p, e) / l));
            return p + e * t;
        }

        static bool SegBox(Vector2 p, Vector2 q, Vector2 min, Vector2 max)
        {
            float t0 = 0, t1 = 1; var d = q - p;
            return Slab(p.x, d.x, min.x, max.x, ref t0, ref t1) && Slab(p.y, d.y, min.y, max.y, ref t0, ref t1);
        }

        static bool SegSeg(Vector2 p, Vector2 q, Vector2 a, Vector2 b)
        {
            float d1 = Cross(q - p, a - p), d2 = Cross(q - p, b - p), d3 = Cross(b - a, p - a), d4 = Cross(b - a, q - a);
            if ((d1 > 0) != (d2 > 0) && (d3 > 0) != (d4 > 0)) return true;
            return (Closest(p, q, a) - a).sqrMagnitude < 1e-10f || (Closest(p, q, b) - b).sqrMagnitude < 1e-10f
                || (Closest(a, b, p) - p).sqrMagnitude < 1e-10f || (Closest(a, b, q) - q).sqrMagnitude < 1e-10f;
        }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force = force / mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force = force * Time.fixedDeltaTime;
            // Velocity changes at once in this stub, unlike Unity, which applies added forces
            // during the next physics step, so velocity read straight after AddForce still holds
            // the old value there.
            velocity += force;
        }
    }
}
