// Stand-in for the engine's runtime services: time, screen, input, camera, storage, resources, scenes (written for this project, not Unity's code).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's time, screen, cursor, preferences, resources, JSON, logging, input, camera
    /// and scene loading, with the mouse, live objects and scene loads going through Engine.
    /// </summary>
    public static class Time
    {
        internal static double T;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        WebGLPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; }
        public static string absoluteURL { get; internal set; } = "";
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept only in memory and are never written to disk, unlike Unity, which
        /// persists player preferences between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> d = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => d.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => d[key] = value;
        public static bool HasKey(string key) => d.ContainsKey(key);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        // path is relative to the Resources folder beside the program, without extension.
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : Enumerable.Empty<string>();
            if (typeof(T) == typeof(Sprite))
            {
                return files.Any(f => new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(f).ToLowerInvariant())) ? (T)(Object)new Sprite(name) : null;
            }
            var file = files.FirstOrDefault(f => !f.EndsWith(".meta"));
            return file != null && typeof(T).IsAssignableFrom(typeof(TextAsset)) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = name } : null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, AllowTrailingCommas = true };
        /// <summary>
        /// This uses System.Text.Json with public fields included, so private fields marked
        /// SerializeField stay unset, unlike Unity's JsonUtility, which fills them.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.MousePosition;
        /// <summary>
        /// Only the left button (0) can ever report a press here, unlike Unity, which reports every
        /// mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.down;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
