// Stand-in for the Unity engine: Time, Debug, Application, PlayerPrefs, Screen, SystemInfo, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Changes only when Advance is called, so it always equals unscaledTime; unlike Unity, it
        /// does not read the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        // Names the first frame of the game's own code (the library's frames above it say little).
        public static void LogException(Exception exception)
        {
            string[] frames = (exception.StackTrace ?? "").Trim().Split('\n');
            string at = frames.Select(f => f.Trim()).FirstOrDefault(f => !f.StartsWith("at System.")) ?? frames[0].Trim();
            Console.Error.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + " (" + at + ")");
        }
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        static string runDir;
        internal static string RunDir
        {
            get
            {
                if (runDir == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_RUN_DIR");
                    runDir = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "run") : env;
                }
                return runDir;
            }
        }
        static string Dir(string name) { string p = Path.Combine(RunDir, name); Directory.CreateDirectory(p); return p; }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string temporaryCachePath { get { return Dir("cache"); } }
        public static string dataPath { get { return Dir("data"); } }
        public static string streamingAssetsPath { get { return Dir("streaming"); } }
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string loadedLevelName { get; private set; } = "";
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static bool Quitting { get; private set; }
        /// <summary>
        /// Only sets Quitting, unlike Unity, where the player closes.
        /// </summary>
        public static void Quit() { Quitting = true; }
        // As in the player, the level changes at the end of the current frame.
        public static void LoadLevel(string name) { EngineLoop.pendingLevel = name; }
        internal static void LevelLoaded(string name) { loadedLevelName = name; }
        public static void LoadLevel(int index) { LoadLevel(index.ToString()); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        internal static void Forget() { values = null; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 960;
        public static int height { get; private set; } = 640;
        /// <summary>
        /// Sets the size at once and ignores full, unlike Unity, which applies the change when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        /// <summary>
        /// A fixed value, unlike Unity, which gives an identifier for the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "stand-in-device-0001"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Caching
    {
        /// <summary>
        /// Deletes nothing and reports success, unlike Unity, which clears its cache.
        /// </summary>
        public static bool CleanCache() { return true; }
        public static bool IsVersionCached(string url, int version) { return false; }
    }

}
