// Stand-in for Unity's runtime services: Time, Screen, Input, Debug, Application, PlayerPrefs,
// Resources and SceneManager, all answering from the host's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Time
    {
        /// <summary>
        /// A fixed step that a test may overwrite, unlike Unity, where deltaTime is read-only and
        /// measured from the real frame time.
        /// </summary>
        public static float deltaTime = 1f / 30;
        public static float time { get; private set; }
        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        internal static void Reset() { time = 0; frameCount = 0; deltaTime = 1f / 30; timeScale = 1; }
        /// <summary>
        /// time grows by deltaTime without applying timeScale, so a timeScale of zero does not stop
        /// it here, unlike Unity's scaled Time.time.
        /// </summary>
        internal static void Advance() { time += deltaTime; frameCount++; }
    }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        public static int sleepTimeout;
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host or a test sets the pointer, touches, keys and acceleration.</summary>
    public static class Input
    {
        static readonly bool[] buttons = new bool[3], previous = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static bool touchSupported;
        public static bool multiTouchEnabled;

        internal static void Reset()
        {
            Array.Clear(buttons, 0, 3); Array.Clear(previous, 0, 3);
            keysDown.Clear(); touches = new Touch[0];
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
            touchSupported = false; multiTouchEnabled = false;
        }
        internal static void EndFrame()
        {
            Array.Copy(buttons, previous, 3);
            keysDown.Clear();
        }

        public static void SetMouseButton(int button, bool pressed) { buttons[button] = pressed; }
        /// <summary>The key counts as pressed down until the end of the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void SetTouches(params Touch[] t) { touches = t; }

        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !previous[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && previous[button]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Host.Log.Add(line);
            if (Host.Echo) Console.WriteLine("[" + Time.time.ToString("F2") + " s] " + line);
        }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception e) { Log("Exception: " + e); }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static string persistentDataPath { get { return Host.DataFolder; } }
        public static string streamingAssetsPath { get { return Host.AssetsFolder + "/StreamingAssets"; } }
        public static NetworkReachability internetReachability { get { return Host.Reachability; } }
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only logs the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only logs; Unity closes the running player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    /// <summary>Kept in a JSON file under persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        internal static void Reset() { values = null; loadedFrom = null; }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != Host.DataFolder)
                {
                    loadedFrom = Host.DataFolder;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }
        static string FilePath { get { return Path.Combine(Host.DataFolder, "PlayerPrefs.json"); } }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Host.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
        /// <summary>Every change is written when it is made, so there is nothing left to write.</summary>
        public static void Save() { }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
    }

    /// <summary>
    /// Reads Assets/Resources: PNG/JPG as Texture2D or Sprite, WAV as AudioClip, .mat as Material;
    /// prefabs come from Host.Prefabs. A missing asset is null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Reset() { cache.Clear(); }

        static string Root { get { return Path.Combine(Host.AssetsFolder ?? ".", "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            GameObject prefab;
            if (Host.Prefabs.TryGetValue(path, out prefab) && type.IsAssignableFrom(typeof(GameObject))) return prefab;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
            return file == null ? null : LoadFile(file, type);
        }

        static Object LoadFile(string file, Type type)
        {
            string key = file + "|" + type.Name;
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached) return cached;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset = null;
            if (ext == ".png" || ext == ".jpg")
            {
                if (type == typeof(GameObject)) return null;
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                tex.name = name;
                if (type == typeof(Sprite)) asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                else if (type.IsAssignableFrom(typeof(Texture2D))) asset = tex;
            }
            else if (ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip))) asset = AudioClip.FromWav(File.ReadAllBytes(file));
            else if (ext == ".mat" && type.IsAssignableFrom(typeof(Material))) asset = new Material((Shader)null);
            if (asset == null) return null;
            asset.name = name;
            cache[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, typeof(T)) as T).Where(a => a != null).ToArray();
        }

        public static void UnloadAsset(Object asset)
        {
            foreach (var k in cache.Where(p => ReferenceEquals(p.Value, asset)).Select(p => p.Key).ToArray()) cache.Remove(k);
        }
        /// <summary>
        /// Frees nothing and returns an operation that is already done, whereas Unity's call
        /// unloads unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal Action activate;
        bool m_allow = true;
        public bool isDone { get { return done; } }
        /// <summary>
        /// Reports 0.9 for any unfinished load and then 1, with no gradual rise from 0 as Unity
        /// gives while it loads.
        /// </summary>
        public float progress { get { return done ? 1f : 0.9f; } }
        public bool allowSceneActivation
        {
            get { return m_allow; }
            set { m_allow = value; if (value) Queue(); }
        }
        internal void Queue()
        {
            if (done || activate == null) return;
            Action a = activate;
            activate = null;
            Engine.pendingLoads.Add(() => { a(); done = true; });
            if (!Engine.inFrame) Engine.RunLoads();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Raised when a scene is loaded: the host puts the scene's objects in place.</summary>
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        public static Scene GetActiveScene() { return Engine.activeScene; }

        /// <summary>Takes effect at the end of the frame, at once when called between frames.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingLoads.Add(() => Engine.Load(sceneName, LoadSceneMode.Single));
            if (!Engine.inFrame) Engine.RunLoads();
        }

        /// <summary>Ready at once; it activates when allowSceneActivation is (or becomes) true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            op.activate = () => Engine.Load(sceneName, mode);
            Engine.pendingLoads.Add(() => { if (op.allowSceneActivation) op.Queue(); });
            return op;
        }

        public static bool UnloadScene(string sceneName)
        {
            Engine.Unload(sceneName);
            // Returns true even when no scene of that name is loaded, while Unity's UnloadScene
            // returns false when it unloads nothing.
            return true;
        }

        internal static void ClearEvents() { sceneLoaded = null; }
    }
}
