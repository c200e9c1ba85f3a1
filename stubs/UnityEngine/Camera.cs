// Stand-in for UnityEngine (engine core): orthographic Camera, Screen, Input (fed by stand-in-only setters).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // First active, enabled camera tagged "MainCamera" (assets excluded).
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.cameras)
                    if (!c.destroyed && c._enabled && c.go.tag == "MainCamera" && c.go.activeInHierarchy) return c;
                return null;
            }
        }

        float H => 2 * orthographicSize;
        float W => H * Screen.width / Screen.height;

        /// <summary>
        /// Always orthographic, unlike Unity, which also handles perspective cameras, where the
        /// offset widens with p.z.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 p) =>
            transform.position + transform.rotation * new Vector3((p.x - 0.5f) * W, (p.y - 0.5f) * H, p.z);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / W + 0.5f, l.y / H + 0.5f, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
    }

    public static class Screen
    {
        // Settable in the stand-in (the host or a test picks the device size).
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    /// <summary>
    /// Only these two keys exist here; Unity's KeyCode names every key.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        // Stand-in only: GetKeyDown(key) is true during the next frame.
        public static void PressKey(KeyCode key) => next.Add(key);
        // Stand-in only: what touchCount/GetTouch report until changed.
        public static void SetTouches(params Touch[] t) => touches = t ?? new Touch[0];

        internal static void BeginFrame() { down.UnionWith(next); next.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { next.Clear(); down.Clear(); touches = new Touch[0]; }
    }
}
