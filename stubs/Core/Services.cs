// Stand-in for Unity's UnityEngine (engine services: Debug, Application, Screen, Cursor, PlayerPrefs, JsonUtility,
// Random, Camera, Gizmos), written for this project's scripts; not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context argument is ignored. In the Editor, Unity uses it to link the console entry
        /// to that object.
        /// </summary>
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Application
    {
        /// <summary>Requests the end: Host.QuitRequested becomes true (and PlayerPrefs are saved, as on quit).</summary>
        public static void Quit() { PlayerPrefs.Save(); Host.QuitRequested = true; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>$UNITY_PERSISTENT_DATA_PATH if set, else ~/.local/share/unity-standin; created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    /// <summary>
    /// Only two of Unity's four modes are declared. They keep the same numeric values as Unity's
    /// FullScreenWindow and Windowed.
    /// </summary>
    public enum FullScreenMode { FullScreenWindow = 1, Windowed = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>A 1920x1080 display; SetResolution changes width, height and fullScreenMode.</summary>
    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
        public static FullScreenMode fullScreenMode { get; set; }

        static Screen() => Reset();

        internal static void Reset()
        {
            width = 1920; height = 1080;
            fullScreenMode = FullScreenMode.FullScreenWindow;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size takes effect at once. Unity applies a resolution change only when the
            // current frame ends.
            Screen.width = width; Screen.height = height;
            fullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    /// <summary>Kept in playerprefs.json under Application.persistentDataPath: loaded on first use, written by Save().</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string[]> cache; // key -> [kind i/f/s, value]

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (cache != null) return cache;
                cache = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string[]>();
                return cache;
            }
        }

        static string Get(string key, string kind) => Prefs.TryGetValue(key, out var v) && v[0] == kind ? v[1] : null;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string s ? int.Parse(s) : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = new[] { "i", value.ToString() };
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = new[] { "s", value };
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save() { if (cache != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(cache)); }
    }

    /// <summary>Public and [SerializeField] fields (not [NonSerialized], not Object references) of plain and [Serializable] types.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = Options(false), pretty = Options(true);

        static JsonSerializerOptions Options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                var t = info.Type;
                // Types in System namespaces keep System.Text.Json's own handling, so a Dictionary
                // field is written and read here, while Unity's JsonUtility leaves dictionaries
                // out. Nested custom classes are also written without [Serializable], which Unity
                // requires for them.
                if (info.Kind != JsonTypeInfoKind.Object || (t.Namespace ?? "").StartsWith("System")) return;
                info.Properties.Clear();
                for (var k = t; k != null && k != typeof(object) && k != typeof(ValueType) && k != typeof(MonoBehaviour)
                    && k != typeof(ScriptableObject) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                        if (typeof(Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        var field = f;
                        // Unity writes a null string as "".
                        p.Get = o => field.GetValue(o) ?? (field.FieldType == typeof(string) ? "" : null);
                        p.Set = (o, v) => field.SetValue(o, v);
                        info.Properties.Add(p);
                    }
            });
            return new JsonSerializerOptions { TypeInfoResolver = resolver, WriteIndented = indented };
        }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);
    }

    public static class Random
    {
        /// <summary>
        /// This is System.Random, not Unity's xorshift generator, so the same seed gives other
        /// numbers than in Unity.
        /// </summary>
        static System.Random rng = new System.Random();

        /// <summary>Seeds the generator (hosts use it for repeatable runs).</summary>
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>0..1, both inclusive.</summary>
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : maxExclusive == minInclusive ? minInclusive : rng.Next(maxExclusive + 1, minInclusive + 1);
    }

    /// <summary>An orthographic camera looking down +z from its transform position.</summary>
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public Camera() { all.RemoveAll(c => c.destroyed); all.Add(this); }

        /// <summary>The first enabled Camera on an active GameObject.</summary>
        public static Camera main
        {
            get
            {
                // No tag is checked. Unity's Camera.main also requires the MainCamera tag.
                foreach (var c in all) if (!c.destroyed && c.isActiveAndEnabled) return c;
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5;
        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Only the camera position is used, so its rotation is ignored. Unity projects through
            // the full view and projection matrices.
            var p = transform.position;
            return new Vector3((position.x - p.x) / (orthographicSize * aspect) * 0.5f * Screen.width + Screen.width * 0.5f,
                (position.y - p.y) / orthographicSize * 0.5f * Screen.height + Screen.height * 0.5f, position.z - p.z);
        }
    }

    public static class Gizmos
    {
        /// <summary>
        /// This draws nothing. Unity draws the line in the Scene view while gizmos are shown.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
