using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Every test starts from the stand-in's reset, with a fresh data folder and the repository's
    /// Assets folder; scenes are built by the test from paths, as the scene would hold them.
    /// </summary>
    public abstract class TestKit : IDisposable
    {
        protected readonly string Data;
        public static readonly string Repo = FindRepo();

        protected TestKit()
        {
            Host.Reset();
            Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Data);
            Host.DataFolder = Data;
            Host.AssetsFolder = Path.Combine(Repo, "Assets");
            GameData.instance = new GameData();
            Loading.nextScene = string.Empty;
            DragAndScale.usefull = true;
            DragAndScale.dragRect = null;
        }

        public virtual void Dispose()
        {
            Host.Reset();
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }

        static string FindRepo()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Finds or makes the objects along "root/a/b"; the leaf gets the components.</summary>
        public static GameObject Make(string path, params Type[] components)
        {
            string[] parts = path.Split('/');
            GameObject root = FindRoot(parts[0]) ?? new GameObject(parts[0]);
            Transform t = root.transform;
            foreach (string part in parts.Skip(1))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            foreach (Type c in components)
                if (t.gameObject.GetComponent(c) == null) t.gameObject.AddComponent(c);
            return t.gameObject;
        }

        /// <summary>A panel (or prefab) with an Animator and the buttons at the paths given.</summary>
        public static GameObject Panel(string path, params string[] buttons)
        {
            GameObject go = Make(path, typeof(Animator));
            foreach (string b in buttons) Make(path + "/" + b, typeof(UnityEngine.UI.Button));
            if (!path.Contains("/")) UnityEngine.Object.DontDestroyOnLoad(go);
            return go;
        }

        /// <summary>Makes each path under the root, with the components given for all of them.</summary>
        public static void MakeAll(string root, Type component, params string[] paths)
        {
            foreach (string p in paths) Make(root + "/" + p, component);
        }

        static GameObject FindRoot(string name)
        {
            foreach (GameObject go in Host.Objects)
                if (go.transform.parent == null && go.name == name) return go;
            return null;
        }

        public static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = FindRoot(parts[0]);
            return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
        }

        /// <summary>An image file (PNG or JPG) read back as a texture.</summary>
        public static Texture2D ReadImage(string path)
        {
            var t = new Texture2D(2, 2);
            t.LoadImage(File.ReadAllBytes(path));
            return t;
        }

        /// <summary>The Loading scene's one object, with its tips.</summary>
        public static void LoadingScreen()
        {
            var go = new GameObject("Loading");
            go.SetActive(false);
            go.AddComponent<Loading>().loadingTips = go.AddComponent<Text>();
            go.SetActive(true);
        }

        /// <summary>The mouse at a world point of the main camera, its button down or up, for one frame.</summary>
        public static void Mouse(float x, float y, bool down)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
            Input.SetMouseButton(0, down);
            Host.Frame();
        }

        /// <summary>A press at one world point, moved to another, released there.</summary>
        public static void MouseDrag(float x0, float y0, float x1, float y1)
        {
            Mouse(x0, y0, true); Mouse(x1, y1, true); Mouse(x1, y1, false);
        }

        public static void Click(string path) { Get<Button>(path).onClick.Invoke(); }

        public static void Run(float seconds) { Host.Run(seconds); }

        public static bool Logged(string text) { return Host.Log.Any(l => l.Contains(text)); }

        public static string LogText { get { return string.Join("\n", Host.Log); } }
    }
}
