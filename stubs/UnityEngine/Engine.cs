// Stand-in for the Unity engine: time, application, resources, player prefs, input, physics, screen, system info, debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static void LoadLevel(string name) { StandIn.pendingLevel = name; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static float dpi = 96;
        public static bool lockCursor;
        public static Resolution[] resolutions { get { return new Resolution[] { new Resolution { width = width, height = height, refreshRate = 60 } }; } }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        // No graphics device: the stand-in renders nothing.
        public static string graphicsDeviceName = "none", graphicsDeviceVendor = "none", graphicsDeviceVersion = "none";
        public static int graphicsDeviceID, graphicsDeviceVendorID, graphicsMemorySize, graphicsShaderLevel, graphicsPixelFillrate, maxTextureSize = 8192;
        public static bool supportsShadows, supportsRenderTextures, supportsImageEffects;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static bool loaded;

        static void Load()
        {
            if (loaded) return;
            loaded = true;
            if (StandIn.PrefsFile == null || !File.Exists(StandIn.PrefsFile)) return;
            foreach (string line in File.ReadAllLines(StandIn.PrefsFile, Encoding.UTF8))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }
        internal static void Reset() { values.Clear(); loaded = false; }
        static void Save()
        {
            if (StandIn.PrefsFile == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in values) sb.Append(kv.Key).Append('\t').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
            File.WriteAllText(StandIn.PrefsFile, sb.ToString());
        }
        public static bool HasKey(string key) { Load(); return values.ContainsKey(key); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { Load(); return values.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Every set writes the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetString(string key, string value) { Load(); values[key] = value; Save(); }
        public static void DeleteAll() { Load(); values.Clear(); Save(); }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftControl, RightControl, LeftShift,
        UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 mousePosition = new Vector3(640, 360, 0);
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// This stays true for as long as the key is held, unlike Unity, where GetKeyDown is true
        /// only in the frame the key went down; the same holds for GetMouseButtonDown.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        /// <summary>
        /// The result jumps straight to -1, 0 or 1 from the arrow keys alone, while Unity's default
        /// axes also read other keys and ease towards the target value.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0);
                case "Vertical": return (held.Contains(KeyCode.UpArrow) ? 1 : 0) - (held.Contains(KeyCode.DownArrow) ? 1 : 0);
            }
            return 0;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        // The host decides what a click hits (StandIn.Click); the ray itself is not traced.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            GameObject target = StandIn.clickTarget;
            if (target == null || !target.activeInHierarchy) return false;
            hitInfo.collider = target.GetComponent<Collider>();
            return hitInfo.collider != null;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string root in StandIn.ResourceRoots)
            {
                string dir = Path.GetDirectoryName(Path.Combine(root, path));
                if (!Directory.Exists(dir)) continue;
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
                    Object o;
                    if (!cache.TryGetValue(file, out o))
                    {
                        o = LoadFile(file);
                        if (o == null) continue;
                        cache[file] = o;
                    }
                    if (systemTypeInstance.IsInstanceOfType(o)) return o;
                }
            }
            return null;
        }

        static Object LoadFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Object o;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": o = new TextAsset(File.ReadAllText(file, Encoding.UTF8)); break;
                case ".png":
                    // Only the image width and height are read, from the big-endian fields of the
                    // PNG header; no pixels are loaded.
                    byte[] head = new byte[24];
                    using (FileStream fs = File.OpenRead(file)) fs.Read(head, 0, 24);
                    o = new Texture2D((head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19],
                                      (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23]);
                    break;
                case ".mat": o = new Material((Shader)null); break;
                case ".ttf": o = new Font { material = new Material((Shader)null) }; break;
                // A prefab loads as an empty object with no children or components, unlike Unity,
                // which loads the whole saved hierarchy.
                case ".prefab": o = new GameObject(name, true); break;
                case ".wav": o = new AudioClip(); break;
                default: return null;
            }
            o.name = name;
            return o;
        }

        public static void UnloadUnusedAssets() { }
    }
}
