/*
 * Drives the Home screen through its timed intro, permission request, model download, dialogs and
 * scene changes; BuildHome creates that screen in code whenever a scene named Home loads. The file
 * also checks the scheduler, the audio manager and saved game data on their own. Phone sets up an
 * Android host whose web folder serves a zip of the model at a chosen size, so both the download
 * and its size check can be exercised. Timing assertions count from UIManager.OpenHomeScene: with
 * the intro, the spells, voice-over, permission, particles and ad arrive at set times. Leaving the
 * scene must cancel whatever remains.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class HomeTests : TestKit
    {
        /// <summary>
        /// The model file name serves as the served zip's name, as its single entry, and as the
        /// file expected in Data after extraction.
        /// </summary>
        const string Model = "shape_predictor_68_face_landmarks.dat";

        /// <summary>The Home scene as Awake looks it up; the download panel and dialogs start hidden.</summary>
        internal static void BuildHome()
        {
            // The root is kept inactive while children and Home are added, so Home's Awake waits
            // for the final SetActive(true) and finds every field already set.
            GameObject root = new GameObject("Canvas");
            root.SetActive(false);
            // These are the buttons and animators Home is expected to find by path; the particle
            // and the quit dialog start hidden.
            MakeAll("Canvas", typeof(Button), "home/FilterBtnAnim/btn_special effects", "home/PhotoDecorationBtnAnim/btn_photo_album",
                "home/ShopBtn", "home/BtnRateUs", "home/BtnP", "popupCanvas/RateUsView/BtnClose", "popupCanvas/RateUsView/BtnOk",
                "popupCanvas/QuitGameView/BtnClose", "popupCanvas/QuitGameView/BtnOk", "downloadCanvas/NoNetworkView/BtnClose", "ReturnToEndBtn");
            MakeAll("Canvas", typeof(Animator), "home", "home/FilterBtnAnim/btn_special effects", "home/PhotoDecorationBtnAnim/btn_photo_album",
                "popupCanvas/RateUsView", "model");
            Make("Canvas/home/PhotoDecorationBtnAnim/Home_particle").SetActive(false);
            Make("Canvas/popupCanvas/QuitGameView").SetActive(false);
            Home home = root.AddComponent<Home>();
            home.downloadCanvas = Make("Canvas/downloadCanvas");
            home.progressObj = Make("Canvas/downloadCanvas/progress");
            home.progressbar = Make("Canvas/downloadCanvas/progress/bar", typeof(Scrollbar)).GetComponent<Scrollbar>();
            home.noInternetDialog = Find("Canvas/downloadCanvas/NoNetworkView");
            home.spineObj = Make("Canvas/spine", typeof(SkeletonAnimation));
            // The download canvas, progress and no-network dialog start hidden, and the tests
            // expect Home to show them.
            home.downloadCanvas.SetActive(false);
            home.progressObj.SetActive(false);
            home.noInternetDialog.SetActive(false);
            root.SetActive(true);
        }

        /// <summary>A phone whose scenes are put in place as they load, and a file server holding a model zip of this size.</summary>
        void Phone(int modelBytes)
        {
            Host.Platform = RuntimePlatform.Android;
            // Only Home is rebuilt on load; other scenes get just an EventSystem.
            SceneManager.sceneLoaded += (s, m) =>
            {
                Make("EventSystem", typeof(EventSystem));
                if (s.name == "Home") BuildHome();
            };
            // This is the particle prefab the intro instantiates, found later as
            // LogocollisionParticle(Clone).
            Host.Prefabs["Particles/LogocollisionParticle"] = new GameObject("LogocollisionParticle");
            Host.WebFolder = Path.Combine(Data, "web");
            Directory.CreateDirectory(Host.WebFolder);
            // ZipFile.Open in Create mode will not overwrite an existing file, and the no-internet
            // test calls Phone twice, so the earlier zip is deleted first.
            File.Delete(Path.Combine(Host.WebFolder, Model + ".zip"));
            // The entry is stored uncompressed and filled with modelBytes zero bytes, so its size
            // is exactly modelBytes.
            using (ZipArchive zip = ZipFile.Open(Path.Combine(Host.WebFolder, Model + ".zip"), ZipArchiveMode.Create))
            using (Stream s = zip.CreateEntry(Model, CompressionLevel.NoCompression).Open())
                s.Write(new byte[modelBytes], 0, modelBytes);
        }

        static bool Active(string path) { return Find(path).activeInHierarchy; }
        static int Plays(string clip) { return Host.Played.Count(p => p == clip); }

        [Fact]
        public void HomeIntroButtonsAndModelDownload()
        {
            // At 4,194,304 bytes per second, the 72,325,849 bytes take about 17.2 s.
            Phone(72325849);
            Host.WebBytesPerSecond = 4 * 1024 * 1024;   // the model takes about 17 s
            UIManager.OpenHomeScene(0, true, true);
            // After 2.5 s the scene is Home, the analytics module is logged, and the background
            // music and first spell have played.
            Run(2.5f);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.True(Logged("Analytics: module = selfie1.0_home") && Logged("module_type = noncore"));
            Assert.Equal(new[] { "The Jungle", "Magic Spell" }, Host.Played);
            Run(7);                                      // the second spell at 3 s, the voice-over at 9 s
            Assert.Equal(new[] { "The Jungle", "Magic Spell", "Magic Spell", "1" }, Host.Played);
            Assert.False(Logged("Permission"));
            Run(3);                                      // 12 s: permission asked; granted with no button pressed, nothing opens
            Assert.True(Logged("Permission: 4 granted") && Logged("onPermissionGranted"));
            Run(1.2f);                                   // 13 s: the particles, the ad, and the download still under way shows
            Assert.NotNull(Find("LogocollisionParticle(Clone)"));
            Assert.True(Logged("Ads: show 2720"));
            Assert.True(Active("Canvas/downloadCanvas/progress"));
            // The bar size reflects download progress. The run is now at 13.7 s of the roughly
            // 17.2 s needed, and the model file is not yet in Data.
            float size = Get<Scrollbar>("Canvas/downloadCanvas/progress/bar").size;
            Assert.InRange(size, 0.7f, 0.9f);
            Assert.False(File.Exists(Path.Combine(Data, Model)));
            // At 18.7 s the transfer is done. The extracted file has the exact entry size, and the
            // download canvas is hidden without leaving Home.
            Run(5);
            Assert.Equal(72325849, new FileInfo(Path.Combine(Data, Model)).Length);
            Assert.False(Active("Canvas/downloadCanvas"));
            Assert.Equal("Home", SceneManager.GetActiveScene().name);

            Click("Canvas/ReturnToEndBtn");              // after the particles the intro can no longer be skipped
            Assert.True(Active("Canvas/ReturnToEndBtn"));

            // The close button triggers the exit animation and the view hides 1.5 s later. The OK
            // button logs the rating request and hides the view the same way.
            Click("Canvas/home/BtnRateUs");
            Assert.True(Active("Canvas/popupCanvas/RateUsView"));
            Click("Canvas/popupCanvas/RateUsView/BtnClose");
            Assert.Equal("exit", Get<Animator>("Canvas/popupCanvas/RateUsView").triggers.Last());
            Run(1.5f);
            Assert.False(Active("Canvas/popupCanvas/RateUsView"));
            Click("Canvas/home/BtnRateUs");
            Click("Canvas/popupCanvas/RateUsView/BtnOk");
            Assert.True(Logged("Rate: YOUR_APP_ID"));
            Run(1.5f);
            Assert.False(Active("Canvas/popupCanvas/RateUsView"));

            // Escape opens the quit dialog. Its close button hides the dialog without quitting;
            // only its OK button quits.
            Input.PressKey(KeyCode.Escape);
            Run(0.1f);
            Assert.True(Active("Canvas/popupCanvas/QuitGameView"));
            Click("Canvas/popupCanvas/QuitGameView/BtnClose");
            Assert.False(Active("Canvas/popupCanvas/QuitGameView"));
            Assert.False(Logged("Application.Quit"));
            Input.PressKey(KeyCode.Escape);
            Run(0.1f);
            Click("Canvas/popupCanvas/QuitGameView/BtnOk");
            Assert.True(Logged("Application.Quit"));

            Click("Canvas/home/BtnP");
            Assert.True(Logged("OpenURL: http://www.studio.example/privacy/"));

            // The store prefab is a panel with five buttons, so the shop button can instantiate a
            // ShoppingUI under the popup canvas.
            Host.Prefabs["Prefabs/Store"] = Panel("Store", "BtnAll", "BtnItems", "BtnNoADs", "BtnRestore", "BtnClose");
            Click("Canvas/home/ShopBtn");
            Assert.NotNull(Find("Canvas/popupCanvas").GetComponentInChildren<ShoppingUI>());

            Click("Canvas/home/FilterBtnAnim/btn_special effects");
            Run(0.5f);
            Assert.Equal("DIYEffectScene", SceneManager.GetActiveScene().name);

            // Back home without the intro: it ends at once, and the model already there is not fetched again.
            int voiceOvers = Plays("1");
            UIManager.OpenHomeScene(0, true, false);
            Run(0.2f);
            // Without the intro, the voice-over plays once more, the model animator jumps to its
            // end, and the skip button and home animator are off. After 4 s the spell count is
            // still 2, and "src size" appears once in the whole log, so the model is not fetched
            // again.
            Assert.Equal(voiceOvers + 1, Plays("1"));
            Assert.Equal("toEnd", Get<Animator>("Canvas/model").triggers.Last());
            Assert.False(Active("Canvas/ReturnToEndBtn"));
            Assert.False(Get<Animator>("Canvas/home").enabled);
            Run(4);
            Assert.Equal(2, Plays("Magic Spell"));
            Assert.False(Active("Canvas/downloadCanvas"));
            Assert.Single(Host.Log, l => l.StartsWith("src size"));

            // The photo button passes through the Loading scene with PhotoDecoration as the next
            // scene.
            Click("Canvas/home/PhotoDecorationBtnAnim/btn_photo_album");
            Run(1.5f);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.Equal("PhotoDecoration", Loading.nextScene);
        }

        [Fact]
        public void LeavingHomeEndsItsIntro()
        {
            // Leaving Home 1 s into the intro and then running 14 s more passes every timed step.
            // None may fire in the new scene: no sound, permission request, particle or ad.
            Phone(1000);
            UIManager.OpenHomeScene(0, true, true);
            Run(1);
            Click("Canvas/home/FilterBtnAnim/btn_special effects");
            Run(0.5f);
            Assert.Equal("DIYEffectScene", SceneManager.GetActiveScene().name);
            int played = Host.Played.Count, asked = Host.Log.Count(l => l.StartsWith("Permission"));
            Run(14);
            Assert.Equal(played, Host.Played.Count);               // no spell, no voice-over
            Assert.Equal(asked, Host.Log.Count(l => l.StartsWith("Permission")));
            Assert.Null(Find("LogocollisionParticle(Clone)"));
            Assert.False(Logged("Ads: show 2720"));
        }

        [Fact]
        public void ModelNotFetchedShowsTheNoInternetDialogWhoseCloseQuits()
        {
            // Runs twice, offline then online, resetting the host and its folders each time. The
            // 1000-byte model fails the size check, so both passes end at the no-internet dialog,
            // and only the online pass logs the source size.
            foreach (bool online in new[] { false, true })
            {
                Host.Reset();
                Host.DataFolder = Data;
                Host.AssetsFolder = Path.Combine(Repo, "Assets");
                Phone(1000);                             // a zip that fails the size check
                if (!online) Host.Reachability = NetworkReachability.NotReachable;
                UIManager.OpenHomeScene(0, true, false);
                Run(1);
                Assert.Equal(online, Logged("src size: "));
                Assert.True(Active("Canvas/downloadCanvas/NoNetworkView"));
                Assert.False(File.Exists(Path.Combine(Data, Model)));
                // Closing the dialog quits only after its 1.5 s exit, not at once.
                Click("Canvas/downloadCanvas/NoNetworkView/BtnClose");
                Assert.False(Logged("Application.Quit"));
                Run(1.5f);
                Assert.False(Active("Canvas/downloadCanvas/NoNetworkView"));
                Assert.True(Logged("Application.Quit"));
            }
        }

        [Fact]
        public void SchedulesRunOnTimeAcrossScenesUntilCancelled()
        {
            // a counts a 1 s repeat, b a 1 s repeat held back 2 s, and c a single call after 0.5
            // s; loading another scene must not drop them. By 3.1 s, a has fired at 1, 2 and 3 s,
            // b at 3 s and c at 0.5 s, which gives 3, 1, 1.
            int a = 0, b = 0, c = 0;
            UnityAction tick = () => a++;
            ScheduleManager.Schedule(tick, 1, true);
            ScheduleManager.Schedule(() => b++, 1, true, 2);   // held back 2 s: at 3, 4, 5 s ...
            ScheduleManager.Schedule(() => c++, 0.5f);
            SceneManager.LoadScene("Other");
            Run(3.1f);
            Assert.Equal(new[] { 3, 1, 1 }, new[] { a, b, c });
            // Cancelling tick holds a at 3 while b fires again at 4 s. UnScheduleAll then removes
            // both b and the newly scheduled tick, so 2 more seconds change nothing.
            ScheduleManager.UnSchedule(tick);
            Run(1);
            Assert.Equal(new[] { 3, 2 }, new[] { a, b });
            ScheduleManager.Schedule(tick, 0.5f);
            ScheduleManager.UnScheduleAll();
            Run(2);
            Assert.Equal(new[] { 3, 2 }, new[] { a, b });
        }

        [Fact]
        public void MusicGoesOnUntilStoppedAndMissingClipsPlayNothing()
        {
            AudioManager audio = AudioManager.Instance;
            AudioClip jungle = Resources.Load<AudioClip>("Sounds/SoundEffects/The Jungle");
            // Repeating a call with the same looping background clip or voice-over path does not
            // restart it, and paths with no clip play nothing, so Host.Played holds each clip
            // once.
            audio.PlayBgMusic(jungle, true);
            audio.PlayMusic("Sounds/VoiceOver/1", 1f, true);
            Run(1);
            audio.PlayBgMusic(jungle, true);             // called again each scene or scroll: goes on
            audio.PlayMusic("Sounds/VoiceOver/1", 1f, true);
            audio.PlayMusic("Sounds/VoiceOver/none", 1f);
            audio.PlaySoundEffect("Sounds/SoundEffects/none");
            Assert.Equal(new[] { "The Jungle", "1" }, Host.Played);
            // After StopMusicByPath the same path plays again. The sound effect given 0.5 as its
            // last argument has not played at 0.3 s but has by 0.6 s.
            audio.StopMusicByPath("Sounds/VoiceOver/1");
            audio.PlayMusic("Sounds/VoiceOver/1", 1f, true);
            audio.PlaySoundEffect("Sounds/SoundEffects/Magic Spell", 1f, 0.5f);
            Run(0.3f);
            Assert.Equal(new[] { "The Jungle", "1", "1" }, Host.Played);
            Run(0.3f);
            Assert.Equal("Magic Spell", Host.Played.Last());
        }

        [Fact]
        public void SavedStateOutlivesARestart()
        {
            // Sets unlocks, indices, flashlight state and one effect info, then creates two photo
            // paths and two face paths 20 ms apart.
            GameData data = GameData.instance;
            data.unlockSuprise(2);
            data.setSurpriseIndex(3);
            data.setFlashLightState(GameData.FlashlightState.eAuto);
            data.setSupriseEffectInfo(new SupriseEffectInfo { customHeadPath = data.getSupriseHeadSavePath(2),
                effectPath = data.getSuprisePhotoSavePath(2), pos = new Vector3(1.5f, -2, 0), scale = new Vector3(0.5f, 0.5f, 1),
                rotate = new Vector3(0, 0, 30) }, 2);
            string older = data.getPhotoSavePath();
            File.WriteAllBytes(older, new byte[1]);
            Thread.Sleep(20);
            string newer = data.getPhotoSavePath();
            File.WriteAllBytes(newer, new byte[1]);
            string firstFace = data.createNewFacePath(2).face;
            Thread.Sleep(20);
            NewFacePath face = data.createNewFacePath(4);

            // A fresh GameData over the same Data folder must read back everything saved. Slot 1,
            // never set, keeps a scale of one. Photos and faces are listed newest first, and the
            // newest face keeps its type index 4.
            Host.Reset();                                // a restart
            Host.DataFolder = Data;
            GameData.instance = data = new GameData();
            Assert.True(data.isSupriseUnlocked(2));
            Assert.False(data.isSupriseUnlocked(0));
            Assert.Equal(3, data.getSurpriseIndex());
            Assert.Equal(GameData.FlashlightState.eAuto, data.getFlashLightState());
            SupriseEffectInfo info = data.getSupriseEffectInfo(2);
            Assert.Equal(new[] { data.getSupriseHeadSavePath(2), data.getSuprisePhotoSavePath(2) }, new[] { info.customHeadPath, info.effectPath });
            Assert.Equal(new[] { new Vector3(1.5f, -2, 0), new Vector3(0.5f, 0.5f, 1), new Vector3(0, 0, 30) }, new[] { info.pos, info.scale, info.rotate });
            Assert.Equal(Vector3.one, data.getSupriseEffectInfo(1).scale);
            Assert.Equal(new[] { newer, older }, data.listAllPhoto());
            Assert.Equal(new[] { face.face, firstFace }, data.listAllNewFace().Select(f => f.face));
            Assert.Equal(4, data.listAllNewFace()[0].typeIndex);
        }
    }
}
