// Stand-in for the Unity engine (not the real one): time, input (driven by the host's commands),
// the log, PlayerPrefs kept in a file in the device's data folder, the desktop Application, the
// 1280x720 screen, Resources from the prefabs the host registers, and a Social user who is not signed in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        static double elapsed;

        /// <summary>
        /// Set once from Engine.FrameTime, and Advance does not change it, while Unity measures
        /// each frame's duration.
        /// </summary>
        public static float deltaTime = Engine.FrameTime;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return (float)elapsed; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            elapsed += Engine.FrameTime;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        internal static HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// An axis that was never set reads as 0 in this stub, where Unity throws for an axis not
        /// defined in its input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        internal static void Set<T>(HashSet<T> held, HashSet<T> pressed, T item, bool down)
        {
            if (down && held.Add(item))
            {
                pressed.Add(item);
            }
            if (!down)
            {
                held.Remove(item);
            }
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
        /// <summary>
        /// Draws nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration) { }

        static void Write(object message)
        {
            if (Engine.log != null)
            {
                Engine.log.WriteLine(message);
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath { get { return Path.Combine(Engine.dataPath, "PlayerPrefs.json"); } }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int ? (int)v : 0; }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        static void Set(string key, object value)
        {
            values[key] = value;
            if (Engine.log != null)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values.ToDictionary(p => p.Key, p => (p.Value is int ? "i" : "s") + Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            }
        }

        internal static void Load()
        {
            values.Clear();
            if (File.Exists(FilePath))
            {
                foreach (KeyValuePair<string, string> p in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                {
                    values[p.Key] = p.Value[0] == 'i' ? (object)int.Parse(p.Value.Substring(1), CultureInfo.InvariantCulture) : p.Value.Substring(1);
                }
            }
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        // A 1x1 transparent PNG: the renderer is not rebuilt, so screenshots are blank.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static bool isMobilePlatform { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool runInBackground { get; set; }
        public static string productName { get { return "Deathmatch"; } }

        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        /// <summary>
        /// Nothing is opened: the URL is only printed, where Unity passes it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("open " + url); }
        public static void Quit() { Engine.QuitRequested = true; }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            string path = Path.Combine(Engine.dataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, BlankPng);
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object prefab;
            return Engine.prefabs.TryGetValue(path, out prefab) ? prefab : null;
        }
    }

    public static class Social
    {
        static readonly ILocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return string.Empty; } }
            public Texture2D image { get { return null; } }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Stand-in: the scripts only name this namespace; input comes from UnityEngine.Input.</summary>
    public static class CrossPlatformInputManager { }
}
