// Stands in for the Unity engine's services: time, input, screen, application, logging, player prefs, resources, social, analytics and Android calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;

        public static float timeScale
        {
            get => Engine.timeScale;
            set => Engine.timeScale = Math.Max(0f, value);
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape exists here; Unity's KeyCode names every key, with Escape also 27.
        /// </summary>
        Escape = 27
    }

    /// <summary>The pointer and keys the host pressed, down for one frame.</summary>
    public static class Input
    {
        internal static Vector3? pendingPointer;
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool pointerDown;

        /// <summary>
        /// Changes only when the host queues a press, unlike Unity, which tracks the pointer every
        /// frame.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 ever reads as down here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pointerDown;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void BeginFrame()
        {
            if (pendingPointer != null)
            {
                mousePosition = pendingPointer.Value;
                pointerDown = true;
                pendingPointer = null;
            }
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            pointerDown = false;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            pendingPointer = null;
            pendingKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, unlike Unity, which reports the real screen size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>Key-value settings kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath => Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Values => values ??= Read();

        internal static void Reload() => values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value ?? "");

        /// <summary>
        /// Each change rewrites the whole file here; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.PersistentDataPath);
            using FileStream file = File.Create(FilePath);
            using Utf8JsonWriter w = new Utf8JsonWriter(file, new JsonWriterOptions { Indented = true });
            w.WriteStartObject();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                w.WriteStartObject(pair.Key);
                switch (pair.Value)
                {
                    case int i:
                        w.WriteNumber("int", i);
                        break;
                    case float f:
                        w.WriteNumber("float", f);
                        break;
                    default:
                        w.WriteString("string", (string)pair.Value);
                        break;
                }
                w.WriteEndObject();
            }
            w.WriteEndObject();
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            if (File.Exists(FilePath))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                foreach (JsonProperty entry in doc.RootElement.EnumerateObject())
                {
                    foreach (JsonProperty typed in entry.Value.EnumerateObject())
                    {
                        read[entry.Name] = typed.Name == "int" ? typed.Value.GetInt32() : typed.Name == "float" ? typed.Value.GetSingle() : (object)typed.Value.GetString();
                    }
                }
            }
            return read;
        }
    }

    /// <summary>
    /// Prefabs the host registered; text files under Resources/ beside the program; any sprite as a
    /// blank placeholder named after the path's last part.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = Engine.LoadPrefab(path);
                if (prefab != null)
                {
                    return prefab;
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                // Only .json and .txt are found here; Unity also loads text assets from extensions
                // such as .bytes, .csv and .xml.
                foreach (string extension in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
            }
            if (type == typeof(Sprite))
            {
                // Any path yields a sprite here, one per path ignoring case, unlike Unity, which
                // returns null when no asset exists.
                if (!sprites.TryGetValue(path, out Sprite sprite))
                {
                    sprite = sprites[path] = new Sprite { name = path.Substring(path.LastIndexOf('/') + 1) };
                }
                return sprite;
            }
            return null;
        }
    }

    /// <summary>A local stand-in for the social platform: sign-in succeeds, reports are kept, the screens print them.</summary>
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds here; a real platform can report failure.
                callback?.Invoke(true);
            }
        }

        private static readonly LocalUser user = new LocalUser();
        private static readonly SortedDictionary<string, long> scores = new SortedDictionary<string, long>();
        private static readonly SortedDictionary<string, double> achievements = new SortedDictionary<string, double>();

        static Social()
        {
            Engine.Resetting += () =>
            {
                scores.Clear();
                achievements.Clear();
            };
        }

        public static ILocalUser localUser => user;

        /// <summary>Keeps the best score reported to each leaderboard.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboards:" + (scores.Count == 0 ? " none" : ""));
            foreach (KeyValuePair<string, long> s in scores)
            {
                Console.WriteLine("  " + s.Key + ": " + s.Value);
            }
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:" + (achievements.Count == 0 ? " none" : ""));
            foreach (KeyValuePair<string, double> a in achievements)
            {
                Console.WriteLine("  " + a.Key + ": " + a.Value + "%");
            }
        }
    }

    /// <summary>Prints each call made on the Java side.</summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        /// <summary>
        /// The arguments are ignored and no Java object is made, unlike Unity, which creates one
        /// through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Only prints and returns the default of T; Unity runs the Java method.
            Print(methodName, args);
            return default;
        }

        private void Print(string methodName, object[] args) => Console.WriteLine("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>The Game Center platform; the scripts only name its namespace.</summary>
    public class GameCenterPlatform
    {
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>Prints each standard event.</summary>
    public static class AnalyticsEvent
    {
        /// <summary>
        /// Event data is ignored and Ok is always returned; Unity sends the event to its service.
        /// </summary>
        public static AnalyticsResult LevelStart(string levelName, IDictionary<string, object> eventData = null) => Print("level_start", levelName);

        public static AnalyticsResult LevelFail(string levelName, IDictionary<string, object> eventData = null) => Print("level_fail", levelName);

        private static AnalyticsResult Print(string name, string level)
        {
            Console.WriteLine("Analytics " + name + " " + level);
            return AnalyticsResult.Ok;
        }
    }
}
