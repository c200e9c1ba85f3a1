// Stand-in for UnityEngine (engine core): Application, PlayerPrefs, Debug, kept-value components and assets, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Fixed here; Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        // Settable in the stand-in.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Stand-in only: the last address OpenURL was given.
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// Nothing is opened here, whereas Unity passes the address to the system to open.
        /// </summary>
        public static void OpenURL(string url) => lastOpenedURL = url;

        internal static string SaveDir
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                return Path.GetFullPath(string.IsNullOrEmpty(d) ? "save" : d);
            }
        }

        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            lastOpenedURL = null;
        }
    }

    // Declared only: the platform is never Android here, so these are never reached; calling one throws.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("Android only"); }
        public T Call<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException("Android only");
        public T CallStatic<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException("Android only");
        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException("Android only");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // Kept in memory and written to GAME_SAVE_DIR/PlayerPrefs.json on every change; loaded on first use.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.SaveDir, "PlayerPrefs.json");

        static Dictionary<string, object> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        data[p.Name] = p.Value.Type == JTokenType.Integer ? p.Value.Value<int>()
                            : p.Value.Type == JTokenType.Float ? p.Value.Value<float>() : (object)(string)p.Value;
                return data;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteAll() { D.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.SaveDir);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(D, Formatting.Indented));
        }

        /// <summary>
        /// Each change is written to the file at once here, whereas Unity keeps changes in memory
        /// until Save or a normal quit.
        /// </summary>
        static void Set(string key, object value) { D[key] = value; Save(); }
        internal static void Drop() => data = null;
    }

    public static class Debug
    {
        /// <summary>
        /// A null message prints an empty line here, where Unity's console shows Null.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    public class Sprite : Object { }
    public class Texture : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        [field: NonSerialized] public bool isVisible { get; internal set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Material material { get; set; }

        // Visible while its bounds (a unit square scaled by the object) touch Camera.main's view;
        // leaving the view sends OnBecameInvisible to the object's behaviours.
        internal static void CheckVisibility()
        {
            var cam = Camera.main;
            if (cam == null) return;
            foreach (var r in Engine.renderers.ToArray())
            {
                if (r.destroyed) continue;
                var g = r.go;
                bool vis = false;
                if (r.enabled && g.activeInHierarchy)
                {
                    var t = r.transform; Vector3 s = t.lossyScale, p = t.position;
                    var e = new Vector3(Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, 0);
                    Vector3 a = cam.WorldToViewportPoint(p - e), b = cam.WorldToViewportPoint(p + e);
                    vis = Math.Max(a.x, b.x) > 0 && Math.Min(a.x, b.x) < 1 && Math.Max(a.y, b.y) > 0 && Math.Min(a.y, b.y) < 1;
                }
                // Only leaving a view is reported here; Unity also sends OnBecameVisible when a
                // renderer enters one, and counts every camera, not only Camera.main.
                bool left = r.isVisible && !vis;
                r.isVisible = vis;
                if (left && g.activeInHierarchy)
                    foreach (var c in g.comps.ToArray())
                        if (c is MonoBehaviour m && !m.destroyed) Engine.Send(m, m.M.OnBecameInvisible);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        // Stand-in: the positions set, readable by the host and the tests.
        public Vector3[] positions = new Vector3[2];
        public float widthMultiplier { get; set; } = 1;
        public int numPositions { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Animator : Behaviour
    {
        // Stand-in: every trigger set, in order, and the last value of each bool.
        [NonSerialized] public readonly List<string> triggers = new List<string>();
        [NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        // Stand-in: every clip started by Play or PlayOneShot, in order.
        [NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true here until Stop is called, while in Unity it turns false once a
        /// non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; if (clip != null) played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip); }
        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        /// <summary>
        /// Empty here; Unity brings the layout of every canvas up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type here; Unity's attribute also takes a second and third, held in
        /// m_Type1 and m_Type2.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
