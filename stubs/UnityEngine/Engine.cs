// Stand-in for the Unity player loop: the frame the host runs, lifecycle calls, coroutines,
// deferred destroys, Instantiate's copy, and the reset that puts the stand-in back to new.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Puts the whole stand-in back to new, with this desktop's defaults.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            Engine.objects.Clear();
            Engine.destroyQueue.Clear();
            Engine.invokes.Clear();
            Engine.inFrame = false;
            Engine.pendingLoads.Clear();
            Engine.loadedScenes.Clear();
            Engine.activeScene = Engine.NewScene("");
            Engine.loadedScenes.Add(Engine.activeScene);
            Engine.creationScene = Engine.activeScene;
            Log.Clear(); Prefabs.Clear(); BuildOrder.Clear(); Played.Clear();
            Platform = RuntimePlatform.LinuxPlayer;
            ScreenWidth = 1080; ScreenHeight = 1920;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            WebFolder = null; CameraImage = null; PickedPhoto = null;
            PointerOverUI = false;
            WebBytesPerSecond = 8 * 1024 * 1024;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            // A fixed seed makes every run draw the same numbers, whereas Unity's Random starts
            // from a different seed each run.
            Random.rng = new System.Random(1);
            Screen.sleepTimeout = 0;
            RenderTexture.active = null;
            SceneManagement.SceneManager.ClearEvents();
            if (Resetting != null) Resetting();
        }

        /// <summary>One frame: Start, Update, invokes, coroutines, layout, end of frame, destroys, loads.</summary>
        public static void Frame()
        {
            Engine.inFrame = true;
            Time.Advance();
            foreach (MonoBehaviour mb in Engine.Behaviours())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) Engine.Begin(mb);
            // Update is the only per-frame message sent: LateUpdate and FixedUpdate, which Unity
            // also calls each frame, are never called in this loop.
            foreach (MonoBehaviour mb in Engine.Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Engine.CallMessage(mb, "Update");
            foreach (var inv in Engine.invokes.Where(i => i.time <= Time.time).ToArray())
            {
                if (inv.repeat > 0) inv.time += inv.repeat; else Engine.invokes.Remove(inv);
                if (!inv.owner.destroyed) Engine.CallMessage(inv.owner, inv.method);
            }
            Engine.RunCoroutines(false);
            foreach (MonoBehaviour mb in Engine.Behaviours())
                if (mb is UI.GridLayoutGroup && mb.isActiveAndEnabled) ((UI.GridLayoutGroup)mb).SetLayout();
            Engine.RunCoroutines(true);
            foreach (var d in Engine.destroyQueue.Where(d => d.Key <= Time.time).ToArray())
            {
                Engine.destroyQueue.Remove(d);
                Engine.DestroyNow(d.Value);
            }
            Input.EndFrame();
            Engine.inFrame = false;
            Engine.RunLoads();
        }

        /// <summary>Every live object, in the order they were made.</summary>
        public static GameObject[] Objects { get { return Engine.objects.ToArray(); } }

        /// <summary>Runs frames for the given simulated seconds at the given rate.</summary>
        public static void Run(float seconds, int fps = 30)
        {
            Time.deltaTime = 1f / fps;
            int frames = Mathf.CeilToInt(seconds * fps - 1e-3f);
            for (int i = 0; i < frames; i++) Frame();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Action> pendingLoads = new List<Action>();
        internal static readonly List<Scene> loadedScenes = new List<Scene>();
        internal static Scene activeScene, creationScene;
        internal static Scene persistentScene = new Scene { handle = -1, name = "DontDestroyOnLoad" };
        internal static bool inFrame;
        static int sceneHandles;

        internal class PendingInvoke { public MonoBehaviour owner; public string method; public float time, repeat; }

        internal static Scene NewScene(string name) { return new Scene { handle = ++sceneHandles, name = name }; }

        internal static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
            return list;
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m != null) return m;
            }
            return null;
        }

        /// <summary>An exception is logged and ends only this call, as in the engine.</summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static object CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return null;
            return Call(mb, m, new object[0]);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
        }

        internal static void Begin(MonoBehaviour mb)
        {
            mb.started = true;
            var routine = CallMessage(mb, "Start") as IEnumerator;
            if (routine != null) mb.StartCoroutine(routine);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (nowActive) Awaken(mb);
                else
                {
                    foreach (var co in mb.coroutines) co.done = true;
                    if (mb.enabled && mb.awoken) CallMessage(mb, "OnDisable");
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.m_active) ActivationChanged(t.gameObject, nowActive);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = obj as Component;
                if (c == null) { obj.destroyed = true; return; }
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                Finish(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform t in go.transform.children.ToArray()) DestroyNow(t.gameObject);
            foreach (Component c in go.components.ToArray()) Finish(c);
            go.destroyed = true;
            if (go.transform.m_parent != null) go.transform.m_parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void Finish(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                foreach (var co in mb.coroutines) co.done = true;
                if (mb.enabled && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnDisable");
                CallMessage(mb, "OnDestroy");
            }
            invokes.RemoveAll(i => i.owner == c);
            c.destroyed = true;
        }

        // ---- coroutines ----

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        internal static void Step(Coroutine co)
        {
            co.waiting = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                co.frame = Time.frameCount;
                if (y == null || y is int || y is float || y is double) co.waiting = () => Time.frameCount <= co.frame;
                else if (y is WaitForSeconds) { float until = Time.time + ((WaitForSeconds)y).seconds - 1e-4f; co.waiting = () => Time.time < until; }
                else if (y is WaitForEndOfFrame) co.endOfFrame = true;
                else if (y is Coroutine) { var other = (Coroutine)y; co.waiting = () => !other.done; }
                else if (y is AsyncOperation) { var op = (AsyncOperation)y; co.waiting = () => !op.isDone; }
                else if (y is CustomYieldInstruction) { var c = (CustomYieldInstruction)y; co.waiting = () => c.keepWaiting; }
                else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                else co.waiting = () => Time.frameCount <= co.frame;
                break;
            }
            if (co.done) co.owner.coroutines.Remove(co);
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours())
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.done || mb.destroyed) continue;
                    if (endOfFrame ? co.endOfFrame : (!co.endOfFrame && (co.waiting == null || !co.waiting()))) Step(co);
                }
        }

        // ---- scenes ----

        internal static void RunLoads()
        {
            while (pendingLoads.Count > 0)
            {
                Action a = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                a();
            }
        }

        /// <summary>
        /// A loaded scene starts empty, since nothing is read from a scene file: its only objects
        /// are those the sceneLoaded handlers create, unlike Unity, which builds the scene's saved
        /// contents.
        /// </summary>
        internal static void Load(string name, SceneManagement.LoadSceneMode mode)
        {
            Scene scene = NewScene(name);
            if (mode == SceneManagement.LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.m_parent == null && go.scene.handle != persistentScene.handle) DestroyNow(go);
                loadedScenes.Clear();
                activeScene = scene;
            }
            loadedScenes.Add(scene);
            Scene before = creationScene;
            creationScene = scene;
            Debug.Log("Scene loaded: " + name);
            SceneManagement.SceneManager.RaiseLoaded(scene, mode);
            creationScene = mode == SceneManagement.LoadSceneMode.Single ? scene : before;
        }

        internal static void Unload(string name)
        {
            Scene s = loadedScenes.FirstOrDefault(x => x.name == name);
            if (!s.IsValid()) return;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.m_parent == null && go.scene.handle == s.handle) DestroyNow(go);
            loadedScenes.Remove(s);
            if (activeScene.handle == s.handle && loadedScenes.Count > 0)
            {
                activeScene = loadedScenes[loadedScenes.Count - 1];
                creationScene = activeScene;
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            // Each copied component then has its fields adjusted: a reference into the copied tree
            // points to that copy, a UnityEvent becomes a new empty one (Unity's copy keeps its
            // persistent listeners), a non-array list becomes a new list of the same items, and
            // arrays and other objects stay shared with the original, where Unity gives the copy
            // its own serialized arrays.
            foreach (var pair in map)
            {
                if (!(pair.Value is Component) || pair.Value is Transform) continue;
                for (Type t = pair.Value.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(pair.Value);
                        Object o = v as Object;
                        if (o != null && map.ContainsKey(o)) f.SetValue(pair.Value, map[o]);
                        else if (v is Events.UnityEventBase) f.SetValue(pair.Value, Activator.CreateInstance(v.GetType()));
                        else if (v is IList && !(v is Array) && f.Name != "coroutines") f.SetValue(pair.Value, Activator.CreateInstance(v.GetType(), v));
                    }
            }
            copy.name = src.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Wake(copy);
            return original is Component ? map[original] : copy;
        }

        static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour) Awaken((MonoBehaviour)c);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.gameObject.m_active) Wake(t.gameObject);
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_active = src.m_active;
            map[src] = go;
            var st = (RectTransform)src.transform;
            var t = (RectTransform)go.transform;
            t.anchoredPosition3D = st.anchoredPosition3D; t.localRotation = st.localRotation; t.localScale = st.localScale;
            t.anchorMin = st.anchorMin; t.anchorMax = st.anchorMax; t.pivot = st.pivot; t.sizeDelta = st.sizeDelta;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)MemberwiseCopy(c);
                cc.m_gameObject = go;
                var mb = cc as MonoBehaviour;
                if (mb != null) { mb.awoken = false; mb.started = false; }
                go.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cgo = CopyTree(child.gameObject, map);
                cgo.transform.m_parent = t;
                t.children.Add(cgo.transform);
            }
            return go;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object o)
        {
            object c = memberwise.Invoke(o, null);
            var mb = c as MonoBehaviour;
            if (mb != null) typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mb, new List<Coroutine>());
            return c;
        }
    }
}
