/*
 * Covers the game's start and scene navigation: the launch scene waiting before Home, the Loading
 * scene that shows tips and loads its target additively, screen locks that disable the
 * EventSystem, and a synchronous open. Small helpers are checked too: UV remapping, a layer scaled
 * from a canvas, a timed scroll and audio clip lengths.
 */
using System.Linq;
using DlibFaceLandmarkDetectorProject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start, scene navigation with input locks, and the mesh tools.</summary>
    public class StartTests : TestKit
    {
        /// <summary>
        /// Adds an EventSystem to each scene as it loads, so InputEnabled has one to read after a
        /// scene change.
        /// </summary>
        static void EventSystemInEachScene()
        {
            SceneManager.sceneLoaded += (scene, mode) => new GameObject("EventSystem", typeof(EventSystem));
        }

        /// <summary>
        /// Input counts as enabled when the first EventSystem found is enabled; the screen locks
        /// switch it off.
        /// </summary>
        static bool InputEnabled { get { return Object.FindObjectOfType<EventSystem>().enabled; } }

        [Fact]
        public void LaunchWaitsForTheNetworkCheckThenOpensHome()
        {
            EventSystemInEachScene();
            SceneManager.LoadScene("LaunchScene");
            new GameObject("LaunchScene", typeof(LaunchScene));
            Host.Frame();
            Assert.NotNull(GameObject.Find("[PluginManager]"));
            // The launch scene stays at 4.8 s and has opened Home by 5.2 s, with "[PluginManager]"
            // kept across the change.
            Run(4.8f);
            Assert.Equal("LaunchScene", SceneManager.GetActiveScene().name);
            Run(0.4f);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.True(Home.playAnimation);
            Assert.NotNull(GameObject.Find("[PluginManager]"));
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void LoadingShowsTipsLoadsAdditivelyThenUnloadsItself()
        {
            EventSystemInEachScene();
            Text tips = null;
            var loads = new System.Collections.Generic.List<string>();
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                loads.Add(scene.name + ":" + mode);
                if (scene.name != "Loading") return;
                // The object is built inactive and activated only after loadingTips is set, so
                // Loading's Awake, which Unity defers until activation, sees the tips.
                var go = new GameObject("Loading");
                go.SetActive(false);
                tips = Make("LoadingTips", typeof(Text)).GetComponent<Text>();
                tips.text = "{0:F1}";
                go.AddComponent<Loading>().loadingTips = tips;
                go.SetActive(true);
            };
            // Nothing loads at 0.4 s of the 0.5 s delay; by 0.6 s, Loading is loaded Single.
            UIManager.OpenPhotoDecorationScene(0.5f);
            Run(0.4f);
            Assert.Empty(loads);
            Run(0.2f);
            Assert.Equal("PhotoDecoration", Loading.nextScene);
            Assert.Equal(new[] { "Loading:Single" }, loads);
            Run(1);
            // The tips format is filled with one decimal; one second after Loading opened, it
            // reads between 1 and 1.2.
            Assert.InRange(float.Parse(tips.text), 1f, 1.2f);
            Assert.Equal(1, loads.Count);
            // About 5.7 s after the call, the target loads additively. By 5.9 s it is active, the
            // Loading object is gone, nextScene is empty and input is back.
            Run(4.1f);
            Assert.Equal("PhotoDecoration:Additive", loads.Last());
            Run(0.2f);
            Assert.Equal("PhotoDecoration", SceneManager.GetActiveScene().name);
            Assert.Null(GameObject.Find("Loading"));
            Assert.Equal(string.Empty, Loading.nextScene);
            Assert.True(InputEnabled);
        }

        [Fact]
        public void LockScreenDisablesInputForATimeOrUntilUnlocked()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            // A timed lock releases itself after 1 s; a lock with no time stays on until
            // UnlockScreen.
            UIManager.instance.LockScreen(1);
            Run(0.1f);
            Assert.False(InputEnabled);
            Run(1);
            Assert.True(InputEnabled);
            UIManager.instance.LockScreen();
            Run(3);
            Assert.False(InputEnabled);
            UIManager.instance.UnlockScreen();
            Run(0.1f);
            Assert.True(InputEnabled);
        }

        [Fact]
        public void SyncOpenLoadsTheSceneAtOnce()
        {
            // The true flag opens the scene with no Loading scene, so it is active after 0.1 s.
            UIManager.OpenTakingPhotoOfDIY(0, true);
            Run(0.1f);
            Assert.Equal("DIYEffectScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MapUVGivesEachSubmeshUVsFromZeroToOne()
        {
            var go = new GameObject("m");
            // The object is kept inactive until MapUV has its mesh filter, so MapUV's startup sees
            // the filter.
            go.SetActive(false);
            var filter = go.AddComponent<MeshFilter>();
            Mesh mesh = filter.mesh;
            // Each submesh is normalised over its own x and y bounds, with z ignored. Submesh 0
            // spans x -2..3 and y 0..4, so (3, 1) maps to (1, 0.25); submesh 1 spans x 10..12 and
            // y 10..14.
            mesh.vertices = new[] { new Vector3(-2, 0, 0), new Vector3(3, 1, 0), new Vector3(0, 4, 0), new Vector3(10, 10, 5), new Vector3(12, 11, 0), new Vector3(10, 14, 0) };
            mesh.uv = new[] { new Vector2(9, 9), Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
            mesh.subMeshCount = 2;
            mesh.SetIndices(new[] { 0, 1, 2 }, MeshTopology.Triangles, 0);
            mesh.SetIndices(new[] { 3, 4, 5 }, MeshTopology.Triangles, 1);
            go.AddComponent<MapUV>().meshFilter = filter;
            go.SetActive(true);
            Host.Frame();
            // The old UVs move to uv2, and the submesh indices stay as they were.
            Assert.Equal(new Vector2(9, 9), mesh.uv2[0]);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0.25f), new Vector2(0.4f, 1), new Vector2(0, 0), new Vector2(1, 0.25f), new Vector2(0, 1) }, mesh.uv);
            Assert.Equal(new[] { 3, 4, 5 }, mesh.GetIndices(1));
        }

        [Fact]
        public void LayerScalerTakesAHundredTimesTheCanvasScale()
        {
            var canvas = Make("Canvas", typeof(CanvasScaler));
            canvas.transform.localScale = new Vector3(0.002f, 0.003f, 1);
            var layer = new GameObject("Layer");
            layer.AddComponent<Native2DLayerScaler>().referenceCanvas = canvas.GetComponent<CanvasScaler>();
            Host.Frame();
            // Each axis is 100 times the canvas scale: 0.002, 0.003 and 1 give 0.2, 0.3 and 100.
            Assert.Equal(new Vector3(0.2f, 0.3f, 100), layer.transform.localScale);
        }

        [Fact]
        public void ScrollToLeftSlidesTheContentToZeroOverOneAndAHalfSeconds()
        {
            new GameObject("EventSystem", typeof(EventSystem));
            var view = (RectTransform)Make("View").transform;
            view.sizeDelta = new Vector2(300, 100);
            var content = (RectTransform)Make("View/Content").transform;
            content.sizeDelta = new Vector2(900, 100);
            ScrollRectHelper.instance.ScrollToLeft(view, content);
            // Content 900 wide in a 300 wide view starts at -(900 - 300) = -600 and is about
            // halfway to 0 at 0.75 s. Input stays off during the slide and is back by 1.55 s.
            Assert.Equal(-600, content.anchoredPosition.x, 1);
            Run(0.75f);
            Assert.InRange(content.anchoredPosition.x, -300, -280);
            Assert.False(InputEnabled);
            Run(0.8f);
            Assert.Equal(0, content.anchoredPosition.x, 3);
            Assert.True(InputEnabled);
        }

        [Fact]
        public void AudioTimeIsTheClipLengthOrZero()
        {
            // An existing clip returns its length, 0.5 s; a path with no clip returns 0.
            Assert.Equal(0.5f, AudioHelper.GetAudioTime("Sounds/VoiceOver/VO_Home_1"), 3);
            Assert.Equal(0f, AudioHelper.GetAudioTime("Sounds/VoiceOver/none"));
        }
    }
}
