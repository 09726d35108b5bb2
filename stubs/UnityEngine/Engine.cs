// Stand-in for Unity's engine services: Time (by frames of 1/60 s, 1/30 s at vSyncCount 2, never
// the wall clock), Debug (a line on standard output), Application (an Android phone;
// persistentDataPath chosen by the start or the test), Screen (1334 x 750), QualitySettings,
// PlayerPrefs (kept in a file in persistentDataPath), the inspector attributes, and the scene loader
// (progress over a few frames, holding at 0.9 while activation is not allowed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
        /// <summary>A frame of the display: 1/60 s, or 1/30 s while QualitySettings.vSyncCount is 2.</summary>
        public static float unscaledDeltaTime { get { return FrameTime * Math.Max(1, QualitySettings.vSyncCount); } }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Reset() { time = 0; realtimeSinceStartup = 0; timeScale = 1f; frameCount = 0; QualitySettings.vSyncCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            realtimeSinceStartup += unscaledDeltaTime;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        /// <summary>Every line printed, so the tests can read the log.</summary>
        public static event Action<string> Logged;
        public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write("warning: " + message); }
        public static void LogError(object message) { Write("error: " + message); }
        public static void LogException(Exception e) { Write("exception: " + e); }
        private static void Write(string s)
        {
            Console.WriteLine(s);
            Logged?.Invoke(s);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        /// <summary>
        /// Fixed at Android whatever the host is, while Unity reports the platform the game is
        /// running on. internetReachability below is likewise fixed at a local network.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get; internal set; } = "save";
        /// <summary>
        /// version and identifier are fixed strings here, while Unity reads them from the build's
        /// player settings.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get { return "com.example.rpg"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>Writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string file, int superSize) { CaptureScreenshot(file); }
        public static void CaptureScreenshot(string file)
        {
            var path = Path.IsPathRooted(file) ? file : Path.Combine(persistentDataPath, file);
            // The file is written at once, while Unity writes its screenshot after the frame has
            // been rendered.
            File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
            Debug.Log("CaptureScreenshot: " + file);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1334 by 750, while Unity reports the current display or window size.
        /// </summary>
        public static int width { get { return 1334; } }
        public static int height { get { return 750; } }
    }

    /// <summary>Scene-view drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    /// <summary>Kept in a file, prefs.txt, in persistentDataPath: one key a line, tab, type letter, tab, value.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string File_ { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(File_)) return;
            foreach (var line in File.ReadAllLines(File_))
            {
                var p = line.Split('\t');
                if (p.Length < 3) continue;
                var v = Uri.UnescapeDataString(p[2]);
                values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
        public static void Save()
        {
            File.WriteAllLines(File_, values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" +
                (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        /// <summary>
        /// Each set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        private static void Set(string key, object v) { values[key] = v; Save(); }
        public static void SetString(string key, string v) { Set(key, v ?? ""); }
        public static string GetString(string key, string def = "") { return values.TryGetValue(key, out var v) && v is string s ? s : def; }
    }

    public class AsyncOperation : YieldInstruction
    {
        private readonly string scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        internal AsyncOperation(string scene) { this.scene = scene; }

        /// <summary>Progress climbs 0.3 a frame to 0.9, then the scene activates once allowed.</summary>
        internal void Advance()
        {
            if (progress < 0.9f) { progress = Mathf.Min(0.9f, progress + 0.3f); return; }
            if (!allowSceneActivation) return;
            Player.RemoveSceneOp(this);
            Player.ActivateScene(scene);
            progress = 1f;
            isDone = true;
        }
    }

    public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The attribute constructors below ignore their arguments. Unlike Unity's, these attributes
    /// keep no tooltip, min, max or header values to read back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class ContextMenuItemAttribute : Attribute { public ContextMenuItemAttribute(string n, string f) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Loads a scene by its file name: the scene is one GameObject holding the MonoBehaviour named after the file.</summary>
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation(sceneName);
            Player.AddSceneOp(op);
            Debug.Log("LoadSceneAsync: " + sceneName);
            return op;
        }
        public static void LoadScene(string sceneName) { Player.ActivateScene(sceneName); }
    }
}
