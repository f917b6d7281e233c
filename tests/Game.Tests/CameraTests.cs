using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DlibFaceLandmarkDetector;
using DlibFaceLandmarkDetectorProject;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The DIY face-filter camera, its photo and clip, and the face tools.</summary>
    public class CameraTests : TestKit
    {
        /// <summary>
        /// Bar is the content of the DIY item scroll view; its children are the numbered item
        /// toggles that Items lists and Pick switches on.
        /// </summary>
        const string V = "Canvas/View", Bar = V + "/DIYItemView/box1/ScrollRect/content";
        // A 90x160 frame fills the small 270x480 screen of Open at 3 pixels a unit.
        readonly List<Vector2> face = Enumerable.Range(0, 68).Select(i => new Vector2(10 + i % 10 * 7, 20 + i / 10 * 18 + i % 3)).ToList();
        /// <summary>
        /// The tests set Host.CameraImage to blankImage to lose the face and back to faceImage, the
        /// one with the marked center pixel, to find it again.
        /// </summary>
        string faceImage, blankImage;
        TakingPhotoOfDiy view;
        WebCamTextureToMatHelper cam;

        /// <summary>
        /// Writes a w x h PNG from a new Texture2D, white at its center pixel when mark is set, and
        /// returns path so the call can be assigned inline.
        /// </summary>
        static string Png(string path, int w, int h, bool mark)
        {
            var t = new Texture2D(w, h);
            if (mark) t.SetPixel(w / 2, h / 2, Color.white);
            File.WriteAllBytes(path, t.EncodeToPNG());
            return path;
        }

        /// <summary>A saved user face of the mask type, its images size x size.</summary>
        static void UserFace(int type, int size)
        {
            // Each of the five image files of the new face path is written as a plain size x size
            // PNG; FaceFilterCamera reads that size back as 32 from the parts shown.
            NewFacePath p = GameData.instance.createNewFacePath(type);
            foreach (string f in new[] { p.face, p.ear, p.nose, p.eye, p.faceIcon }) Png(f, size, size, false);
        }

        /// <summary>The DIY camera scene: the camera quad with its parts, and the photo-taking view.</summary>
        void Open()
        {
            // The photo and clip Facts check image sizes against these: clip frames come out
            // 120x160, and a photo larger than the screen is cut to 270x480.
            Host.ScreenWidth = 270; Host.ScreenHeight = 480;
            GameData.instance.videoFrameSize = new Size(120, 160);
            // One "x y" line per face point; FaceToolsCopyTheModelAndDrawTheFace builds its
            // detector from a file of the same content.
            File.WriteAllLines(Path.Combine(Data, "shape_predictor_68_face_landmarks.dat"), face.Select(p => p.x + " " + p.y));
            Host.CameraImage = faceImage = Png(Path.Combine(Data, "face.png"), 90, 160, true);
            blankImage = Png(Path.Combine(Data, "blank.png"), 90, 160, false);
            Host.Prefabs["Prefabs/Lock"] = new GameObject("Lock");
            Host.Prefabs["Particles/ItemClickedParticle"] = new GameObject("Particle");
            Make("EventSystem", typeof(EventSystem));
            Make("Main Camera", typeof(Camera)).tag = "MainCamera";
            Make("Canvas", typeof(Canvas), typeof(CanvasGroup)).tag = "Canvas";
            Make("Canvas/Particles"); Make("Canvas/popupCanvas");
            MakeAll("Canvas", typeof(Animator), "PhotoTakingView", "popupCanvas2/RateUsView");
            MakeAll("Canvas/popupCanvas2", typeof(Button), "RateUsView/BtnClose", "RateUsView/BtnOk", "QuitGameView/BtnClose", "QuitGameView/BtnOk");
            // The view stays inactive until every TakingPhotoOfDiy field below is set and is
            // switched on after that, so the component starts with its objects in place.
            GameObject v = Make(V, typeof(Animator));
            v.SetActive(false);
            MakeAll(V, typeof(Button), "Menu/btn_home", "Menu/btn_shop", "box/btn_down", "box/btn_up", "box/btn_diy", "box/btn_photo",
                "box/btn_camera", "btn_up", "DIYItemView/box1/btn_return", "light", "video");
            foreach (string b in new[] { "face_1", "eye_shadow_1", "rouge_1", "headwear_1", "blusher_1" })
                Make(V + "/box1/GameObject/ScrollRect/content/" + b, typeof(Button));
            Make(V + "/DIYItemView", typeof(Animator));
            MakeAll(V, typeof(Image), "PhotoBox", "light");
            Make(V + "/CountDownCommon").SetActive(false);
            Make(Bar, typeof(GridLayoutGroup));
            foreach (string s in new[] { V + "/box1/GameObject/ScrollRect", V + "/DIYItemView/box1/ScrollRect" })
                Make(s, typeof(ScrollRect)).GetComponent<ScrollRect>().content = (RectTransform)Make(s + "/content").transform;
            ((RectTransform)Find(V + "/DIYItemView/box1/ScrollRect").transform).sizeDelta = new Vector2(5000, 200);
            foreach (string item in new[] { "Item", "ItemNewFaceFilter" })
            {
                string t = V + "/DIYItemView/box1/ScrollRect/" + item;
                Make(t, typeof(Toggle));
                MakeAll(t, typeof(Image), "Icon", "Background");
                foreach (string c in new[] { "ItemSelectedParticles", "ItemClickParticles", "OriScaleObj" }) Make(t + "/" + c);
            }
            // The stop button calls VideoRecordUI.OnVideoStopBtn, and the record canvas starts
            // hidden; ClipIsRecordedUntilStopped expects it shown while recording.
            Make("RecordCanvas/stop", typeof(Button), typeof(VideoRecordUI));
            Get<Button>("RecordCanvas/stop").onClick.AddListener(Get<VideoRecordUI>("RecordCanvas/stop").OnVideoStopBtn);
            Find("RecordCanvas").SetActive(false);
            // The two markers span 40x60 units, which is 120x180 pixels at 3 pixels a unit, the
            // size of the photo PhotoIsTakenAfterTheCountdown expects.
            Make("LeftBottom").transform.position = new Vector3(-20, -30, 0);
            Make("RightTop").transform.position = new Vector3(20, 30, 0);

            view = v.AddComponent<TakingPhotoOfDiy>();
            view.giftBtnObj = Make(V + "/gift");
            view.captureBtnObj = Make(V + "/capture");
            view.videoBtnObj = Find(V + "/video");
            // Placed off to the side so ClipIsRecordedUntilStopped can see the first click bring
            // it to x 0.
            view.videoBtnObj.transform.position = new Vector3(300, -800, 0);
            view.menuObj = Find(V + "/Menu");
            view.lightBtnObj = Find(V + "/light");
            view.captureShot = Make(V + "/shot");
            view.videoRecordCavasObj = Find("RecordCanvas");
            view.recordProgressObj = Make("RecordCanvas/progress", typeof(Image));
            view.quadCameraObj = Make("QuadCamera", typeof(Camera));
            Get<Button>(V + "/light").onClick.AddListener(view.OnCameraLightBtn);
            Get<Button>(V + "/video").onClick.AddListener(view.OnVideoBtn);
            v.SetActive(true);

            Make("Quad", typeof(MeshRenderer), typeof(WebCamTextureToMatHelper));
            foreach (string p in new[] { "eye", "blush", "lips", "nose" }) Make("Quad/" + p, typeof(MeshFilter), typeof(MeshRenderer));
            cam = Get<WebCamTextureToMatHelper>("Quad");
            // The front camera is asked for at the start; OnCameraFlip turns this off.
            cam.requestIsFrontFacing = true;
            DIYEffectScene scene = Find("Quad").AddComponent<DIYEffectScene>();
            scene.eyeShadowMeshObj = Find("Quad/eye");
            scene.blushMeshObj = Find("Quad/blush");
            scene.lipsMeshObj = Find("Quad/lips");
            scene.noseMeshObj = Find("Quad/nose");
            scene.headSpriteObj = Make("Head", typeof(SpriteRenderer));
            scene.noseSpriteObj = Make("NoseSprite", typeof(SpriteRenderer));
            scene.photoTakingOfDIYView = v;
            Run(2.5f); // the item bar has slid in
        }

        /// <summary>A Toggle wired to the view's handler, as the scene wires its tabs, switched on.</summary>
        static void Tab(UnityAction<Toggle> handler)
        {
            Toggle t = new GameObject("tab").AddComponent<Toggle>();
            t.onValueChanged.AddListener(on => handler(t));
            t.isOn = true;
            Run(0.2f);
        }

        /// <summary>
        /// Toggle.isOn raises nothing when set to the value it already has, so picking an item that
        /// is already on changes nothing.
        /// </summary>
        static void Pick(string item) { Get<Toggle>(Bar + "/" + item).isOn = true; Run(0.2f); }

        static string[] Items() { return Enumerable.Range(0, Find(Bar).transform.childCount).Select(i => Find(Bar).transform.GetChild(i).name).ToArray(); }

        /// <summary>
        /// Null when the part's object is inactive, so a hidden part reads as null even if it still
        /// has a texture.
        /// </summary>
        static string Tex(string part) { return Find("Quad/" + part).activeSelf ? Get<MeshRenderer>("Quad/" + part).material.mainTexture.name : null; }

        static int Size(string part) { return Get<MeshRenderer>("Quad/" + part).material.mainTexture.width; }

        [Fact]
        public void FaceFilterCamera()
        {
            UserFace(2, 32);
            Open();
            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, Items());
            Assert.Equal("icon_2", Get<Image>(Bar + "/1/Background").sprite.name);
            Assert.NotNull(Find(Bar + "/3").transform.Find("[LOCK]"));
            Assert.Null(Find(Bar + "/2").transform.Find("[LOCK]"));
            // The user's face is shown at start from its files; it has no lips.
            Assert.Equal(32, Size("blush"));
            Assert.Equal(32, Size("eye"));
            Assert.Equal(32, Get<SpriteRenderer>("Head").sprite.texture.width);
            Assert.Equal(32, Get<SpriteRenderer>("NoseSprite").sprite.texture.width);
            Assert.Null(Tex("lips"));

            // Each tool is chosen by its tab and then by an item. The head is a sprite rather than
            // one of the Quad parts, so it is checked separately, and the lips, never picked, stay
            // hidden.
            Tab(view.OnBlusherBtn); Pick("3");
            Tab(view.OnEyeShadowBtn); Pick("1");
            Tab(view.OnheadWearBtn); Pick("3");
            Tab(view.OnNoseBtn); Pick("1");
            Assert.Equal(new[] { "blush_3", "eyeshadow_1", "nose_1", null }, new[] { Tex("blush"), Tex("eye"), Tex("nose"), Tex("lips") });
            Assert.Equal("head_3", Get<SpriteRenderer>("Head").sprite.texture.name);
            // face[27] is (59, 56), so the head sits at (14, 24): the point measured from the
            // 90x160 frame's center (45, 80), with y turned upward.
            Assert.Equal(new Vector2(face[27].x - 45, 80 - face[27].y), (Vector2)Find("Head").transform.position);
            Vector3 v = Get<MeshFilter>("Quad/eye").mesh.vertices[1];
            // Vertex 1 is face[17], (59, 40), scaled to the frame: x is (59 - 45) / 90 = 0.1556
            // and y is (80 - 40) / 160 = 0.25.
            Assert.Equal((face[17].x - 45) / 90f, v.x, 5);
            Assert.Equal(-(face[17].y - 80) / 160f, v.y, 5);
            int[] tris = Get<MeshFilter>("Quad/eye").mesh.triangles;
            // Holds only if the mesh has exactly 120 indices, the last 30 being indices 30 to 59,
            // each moved on by 24 vertices.
            Assert.Equal(tris.Skip(30).Take(30).Select(i => i + 24), tris.Skip(90));

            // A face lost hides the parts and asks for it once; found again, the face frame goes out.
            Host.CameraImage = blankImage; Run(0.3f);
            Assert.False(Find("Quad/eye").activeSelf || Find("Head").activeSelf);
            Assert.True(Find("Canvas/PhotoTakingView").activeSelf);
            Host.CameraImage = faceImage; Run(0.1f);
            Assert.Equal(new[] { "in", "out" }, Get<Animator>("Canvas/PhotoTakingView").triggers);
            Assert.True(Find("Quad/eye").activeSelf);

            // The panels hidden and shown again: the hide button is back.
            Click(V + "/box/btn_down"); Run(0.4f);
            Assert.True(Find(V + "/box/btn_up").activeSelf && !Find(V + "/box/btn_down").activeSelf);
            Click(V + "/box/btn_up"); Run(0.4f);
            Assert.True(Find(V + "/box/btn_down").activeSelf && !Find(V + "/box/btn_up").activeSelf);

            Tab(view.OnCameraFlip);
            Assert.False(cam.requestIsFrontFacing);
            Assert.True(cam.isPlaying() && Find(V + "/light").activeSelf);
            var icons = new List<string>();
            // Three clicks step through on, auto and off, which leaves GameData's flash state at
            // eOff.
            for (int i = 0; i < 3; i++) { Click(V + "/light"); icons.Add(Get<Image>(V + "/light").sprite.name); }
            Assert.Equal(new[] { "ui_1_on", "ui_1_auto", "ui_1_off" }, icons);
            Assert.Equal(GameData.FlashlightState.eOff, GameData.instance.getFlashLightState());

            view.OnRateusBtn();
            Assert.True(Find("Canvas/popupCanvas2/RateUsView").activeSelf);
            // The rate view is checked only after 0.4 s; the quit view's close is checked at once.
            Click("Canvas/popupCanvas2/RateUsView/BtnClose"); Run(0.4f);
            Assert.False(Find("Canvas/popupCanvas2/RateUsView").activeSelf);
            Click("Canvas/popupCanvas2/QuitGameView/BtnClose");
            Assert.False(Find("Canvas/popupCanvas2/QuitGameView").activeSelf);
            Assert.False(view.giftBtnObj.activeSelf);
            view.OnGiftBtn(); Run(0.1f);
            Assert.True(Logged("Scene loaded: SupriseScene"));
        }

        [Fact]
        public void PhotoIsTakenAfterTheCountdown()
        {
            Open();
            Click(V + "/box/btn_camera");
            // 1 s after the press the countdown shows, and 3.2 s later exactly one photo has been
            // saved, sized by the markers.
            Run(1);
            Assert.True(Find(V + "/CountDownCommon").activeSelf);
            Run(3.2f);
            Texture2D jpg = ReadImage(Assert.Single(GameData.instance.listAllPhoto()));
            Assert.Equal((120, 180), (jpg.width, jpg.height));
            Assert.Equal(120, GameData.instance.capturedTexture.width);
            Assert.True(Logged("Scene loaded: PhotoDecoration") && !GameData.instance.isCapturedVideo);
        }

        [Fact]
        public void ClipIsRecordedUntilStopped()
        {
            Open();
            Click(V + "/video");
            // After one click the video button is at x 0; the recording checks follow the second
            // click.
            Assert.Equal(0, view.videoBtnObj.transform.position.x);
            GameData.instance.videoSeconds = 1;
            Click(V + "/video");
            Run(1.5f);
            Assert.True(Find("RecordCanvas").activeSelf);
            Assert.InRange(Get<Image>("RecordCanvas/progress").fillAmount, 0.4f, 0.6f);
            Click("RecordCanvas/stop");
            Run(0.1f);
            string dir = GameData.instance.getVideoSaveDir();
            int n = Directory.GetFiles(dir).Length;
            // The count is only bounded, 12 to 18, but the frames must be named 0.jpg up to one
            // less than the count with no gap; the first has the 120x160 video frame size set in
            // Open.
            Assert.InRange(n, 12, 18);
            Assert.All(Enumerable.Range(0, n), i => Assert.True(File.Exists(dir + i + ".jpg")));
            Texture2D first = ReadImage(dir + "0.jpg");
            Assert.Equal((120, 160), (first.width, first.height));
            Assert.True(Logged("Scene loaded: PhotoDecoration") && GameData.instance.isCapturedVideo);
        }

        [Fact]
        public void UserFacesComeBeforeTheBuiltInFacesAndHaveNoLips()
        {
            UserFace(2, 32); UserFace(3, 48);
            Open();
            Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, Items());
            Assert.NotNull(Find(Bar + "/4").transform.Find("[LOCK]"));
            Pick("2");
            // The second saved face listed must be the 48-pixel one: its type 3 times 16 gives 48,
            // where type 2 would give 32.
            Assert.Equal(GameData.instance.listAllNewFace()[1].typeIndex * 16, Size("blush"));
            Assert.Null(Tex("lips"));
            // Item 3 is the first built-in face, which has lips and sets every part to its _1
            // texture.
            Pick("3");
            Assert.Equal(new[] { "blush_1", "eyeshadow_1", "nose_1", "lips_1" }, new[] { Tex("blush"), Tex("eye"), Tex("nose"), Tex("lips") });
            Assert.Equal("head_1", Get<SpriteRenderer>("Head").sprite.texture.name);
            // Item 4 carries the lock, and picking it leaves item 3's blush_1 in place.
            Pick("4");
            Assert.Equal("blush_1", Tex("blush"));
        }

        [Fact]
        public void RewardedAdsPauseTheCameraAndMusicOnlyWhileTheScreenIsOpen()
        {
            Open();
            GameObject plugins = Find("[PluginManager]");
            Func<int> music = () => Host.Played.Count(c => c == "day in the forest");
            // played counts plays of the music before the ad, so a collapse must start it exactly
            // once more.
            int played = music();
            plugins.SendMessage("OnAdsExpanded", "{\"ad_type\":2721}");
            Assert.False(cam.isPlaying());
            plugins.SendMessage("OnAdsCollapsed", "{\"ad_type\":2721}");
            Assert.True(cam.isPlaying());
            Assert.Equal(played + 1, music());
            // Once the Home scene is loaded, the same messages neither stop the camera nor play
            // the music again.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Home");
            Run(0.1f);
            plugins.SendMessage("OnAdsExpanded", "{\"ad_type\":2721}");
            plugins.SendMessage("OnAdsCollapsed", "{\"ad_type\":2721}");
            Assert.True(cam.isPlaying());
            Assert.Equal(played + 1, music());
        }

        [Fact]
        public void AutoFlashLightsTheBackCameraPhotoThatIsClampedToTheScreen()
        {
            // On iPhone with auto flash, the back camera's shot logs the flash turned on once,
            // between two offs.
            Host.Platform = RuntimePlatform.IPhonePlayer;
            GameData.instance.setFlashLightState(GameData.FlashlightState.eAuto);
            Open();
            Tab(view.OnCameraFlip);
            // The markers now span 100x180 units, which is 300x540 pixels and more than the
            // 270x480 screen, so the photo comes out at the screen's size.
            Find("LeftBottom").transform.position = new Vector3(-50, -90, 0);
            Find("RightTop").transform.position = new Vector3(50, 90, 0);
            Click(V + "/box/btn_camera");
            Run(4.2f);
            Assert.Equal(new[] { "Flash: off", "Flash: on", "Flash: off" }, Host.Log.Where(l => l.StartsWith("Flash")));
            Texture2D jpg = ReadImage(Assert.Single(GameData.instance.listAllPhoto()));
            Assert.Equal((270, 480), (jpg.width, jpg.height));
        }

        [Fact]
        public void ClipEndsByItselfAfterItsSeconds()
        {
            Open();
            GameData.instance.videoSeconds = 0.5f;
            Image progress = view.recordProgressObj.GetComponent<Image>();
            Click(V + "/video"); Click(V + "/video");
            Run(1.6f);
            Assert.Equal(16, Directory.GetFiles(GameData.instance.getVideoSaveDir()).Length);
            Assert.True(progress.fillAmount >= 1);
            Assert.True(Logged("Scene loaded: PhotoDecoration"));
        }

        static Color32 At(Mat mat, int x, int y)
        {
            // GetPixels32 lists rows from the bottom while Mat rows count from the top, so mat row
            // y is texture row rows - 1 - y: in the 160-row mat, y 3 reads row 156.
            var t = new Texture2D(mat.cols(), mat.rows());
            OpenCVForUnity.Utils.matToTexture2D(mat, t);
            return t.GetPixels32()[(mat.rows() - 1 - y) * mat.cols() + x];
        }

        [Fact]
        public void FaceToolsCopyTheModelAndDrawTheFace()
        {
            Host.AssetsFolder = Path.Combine(Data, "Assets");
            string src = Path.Combine(Host.AssetsFolder, "StreamingAssets", "model.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(src));
            File.WriteAllLines(src, face.Select(p => p.x + " " + p.y));
            // getFilePath copies the asset from StreamingAssets under
            // Data/dlibfacelandmarkdetector and returns that path.
            string dst = DlibFaceLandmarkDetector.Utils.getFilePath("model.dat");
            Assert.Equal(Path.Combine(Data, "dlibfacelandmarkdetector", "model.dat"), dst);
            Assert.Equal(File.ReadAllText(src), File.ReadAllText(dst));
            // With the source changed, a second call copies it again over the old copy.
            File.AppendAllText(src, "\n");
            DlibFaceLandmarkDetector.Utils.getFilePath("model.dat");
            Assert.Equal(File.ReadAllText(src), File.ReadAllText(dst));
            // An asset that is not there gives no path and writes nothing.
            Assert.Equal("", DlibFaceLandmarkDetector.Utils.getFilePath("none.dat"));
            Assert.False(File.Exists(Path.Combine(Data, "dlibfacelandmarkdetector", "none.dat")));

            var detector = new FaceLandmarkDetector(dst);
            var mat = new Mat(160, 90, CvType.CV_8UC4);
            Assert.Throws<ArgumentException>(() => OpenCVForUnityUtils.SetImage(detector, mat.submat(0, 10, 0, 10)));
            // With 67 of the 68 model points drawn no face is found; with all 68 drawn one is, and
            // face[0] at (10, 20) is red.
            OpenCVForUnityUtils.DrawFaceLandmark(mat, face.Take(67).ToList(), new Scalar(255, 0, 0, 255), 1);
            OpenCVForUnityUtils.SetImage(detector, mat);
            Assert.Empty(detector.Detect());
            OpenCVForUnityUtils.DrawFaceLandmark(mat, face, new Scalar(255, 0, 0, 255), 1);
            Assert.Equal(new Color32(255, 0, 0, 255), At(mat, (int)face[0].x, (int)face[0].y));
            OpenCVForUnityUtils.SetImage(detector, mat);
            Assert.Single(detector.Detect());
            // The rectangle from (2, 3), 5 wide, has its right edge at x 7, so (7, 3), its
            // top-right corner, is blue.
            OpenCVForUnityUtils.DrawFaceRect(mat, new UnityEngine.Rect(2, 3, 5, 5), new Scalar(0, 0, 255, 255), 1);
            Assert.Equal(new Color32(0, 0, 255, 255), At(mat, 7, 3));
        }
    }
}
