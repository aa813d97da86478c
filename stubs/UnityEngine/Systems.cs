// Stand-in for the engine's services: Time, Input, Debug, Application, PlayerPrefs, JsonUtility, Resources, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }
        internal static void Reset() { timeScale = 1; deltaTime = time = unscaledTime = 0; frameCount = 0; }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        internal static readonly List<Vector2> pendingTouches = new List<Vector2>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Touch[] touchList = new Touch[0];

        internal static void NextFrame()
        {
            down = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
            // Every touch is given phase Began and lasts one frame here, unlike Unity, which
            // tracks a touch across frames through Moved, Stationary and Ended.
            touchList = pendingTouches.Select(p => new Touch { position = p, phase = TouchPhase.Began }).ToArray();
            pendingTouches.Clear();
        }
        internal static void Reset() { pendingKeys.Clear(); pendingTouches.Clear(); axes.Clear(); down.Clear(); touchList = new Touch[0]; }

        public static bool anyKeyDown => down.Count > 0 || touchList.Length > 0;
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float v) ? v : 0f;
        /// <summary>
        /// GetAxisRaw returns the same value as GetAxis here, unlike Unity, where GetAxis is
        /// smoothed and GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string axis) => GetAxis(axis);
        public static Touch[] touches => touchList;
    }

    public static class Debug
    {
        static string Stamp(object m) => "[" + Engine.RealTime.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + m;
        public static void Log(object message) => Engine.Output(Stamp(message));
        public static void LogWarning(object message) => Engine.Output(Stamp("WARNING " + message));
        public static void LogError(object message) => Engine.Output(Stamp("ERROR " + message));
        // The host runs a release player, never a development build.
        public static bool isDebugBuild => false;
    }

    public enum RuntimePlatform { OSXPlayer, Android, LinuxPlayer }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
        public static RuntimePlatform platform => Engine.Platform;
        public static SystemLanguage systemLanguage => Engine.Language;
        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
        /// <summary>
        /// OpenURL only writes a log line here, where Unity opens the address in the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Cursor { public static bool visible = true; }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    /// <summary>Kept in playerprefs.json under Engine.DataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Engine.DataPath, "playerprefs.json");
        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }
        static Dictionary<string, JsonElement> V { get { if (values == null) Load(); return values; } }
        /// <summary>
        /// Every Set rewrites the whole file at once, while Unity's PlayerPrefs keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void Set(string key, object v) { V[key] = JsonSerializer.SerializeToElement(v); Save(); }
        public static void SetFloat(string key, float v) => Set(key, v);
        public static float GetFloat(string key, float def = 0f) => V.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : def;
        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(V));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties, which Unity's JsonUtility skips.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Font : Object { }

    public class Sprite : Object
    {
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    /// <summary>Reads the Resources folder copied beside the program; a path is matched without its extension.</summary>
    public static class Resources
    {
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            if (type == typeof(AudioClip)) return AudioClip.Decode(name, File.ReadAllBytes(file), Path.GetExtension(file));
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(Font)) return new Font { name = name };
            return null;
        }
    }

    public enum AudioType { UNKNOWN, OGGVORBIS }

    /// <summary>Reads file:/// URLs (the only kind this machine can reach) at once.</summary>
    public class WWW
    {
        public string url { get; }
        public byte[] bytes { get; }
        /// <summary>
        /// isDone and progress are fixed because the constructor reads the file synchronously,
        /// unlike Unity's WWW, which downloads in the background.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("file://")) throw new IOException("Cannot connect to destination host");
                string path = Uri.UnescapeDataString(url.Substring(7)).Replace('\\', '/');
                while (path.StartsWith("//")) path = path.Substring(1);
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) { Debug.LogError("WWW " + url + ": " + e.Message); }
        }

        /// <summary>
        /// threeD and stream are ignored here, unlike Unity.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type) =>
            bytes == null ? null : AudioClip.Decode(Path.GetFileNameWithoutExtension(url), bytes, type == AudioType.OGGVORBIS ? ".ogg" : Path.GetExtension(url));
        public AudioClip GetAudioClip(bool threeD = false) => GetAudioClip(threeD, false, AudioType.UNKNOWN);
        public AudioClip GetAudioClipCompressed(bool threeD = false) => GetAudioClip(threeD);
    }
}
