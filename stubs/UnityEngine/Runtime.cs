// Stand-in for the engine's runtime services the scripts call: Debug, Time, Application, Screen,
// SystemInfo, PlayerPrefs (kept in a file under persistentDataPath) and the yield instructions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged, for the host's log and for checks.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static bool Echo = true;
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Lines.Add(line);
            if (Echo) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// This overload and the one below draw nothing. Unity draws the ray in the Scene view
        /// while running in the editor.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        public static string dataPath { get { return Player.DataPath; } }
        public static string streamingAssetsPath { get { return Player.DataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Player.PersistentDataPath); return Player.PersistentDataPath; } }
        public static NetworkReachability internetReachability
        {
            get { return Player.NetworkOn ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        public static void Quit() { Player.QuitRequested = true; }
        public static void OpenURL(string url) { Player.OpenedUrl(url); }
        /// <summary>
        /// This resolves at once, and HasUserAuthorization below is always true, so every request
        /// is granted. In Unity the user may be asked and may refuse.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { return new AsyncOperation { done = true }; }
        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions
        {
            // Always the same two modes, whatever the display. Unity lists the modes the monitor
            // supports.
            get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
        }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SystemInfo
    {
        /// <summary>A hash of this machine's id, as Unity derives its id from the hardware.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                using (SHA1 sha = SHA1.Create())
                    return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(id)).Select(b => b.ToString("x2")));
            }
        }
        /// <summary>
        /// Fixed at 0 here, whereas Unity reports the graphics card's identifier.
        /// </summary>
        public static int graphicsDeviceID { get { return 0; } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        /// <summary>
        /// Each set or delete rewrites the file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save or application quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    /// <summary>A yield that holds its coroutine until keepWaiting turns false (WWW, AsyncOperation).</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
        /// <summary>Called when a coroutine yields on it: a download waits here for its answer.</summary>
        internal virtual void Settle() { }
    }
    public class AsyncOperation : CustomYieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !done; } }
    }
}
