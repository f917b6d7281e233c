/*
 * Exercises the surprise-card flow: a notice box opened by shaking on the phone or by tapping
 * elsewhere, then the gallery of eight cards with its paging CenterView. It goes on through the
 * preview with its photo pick and the editor that saves a finished card. Build is hooked to
 * SceneManager.sceneLoaded, so every load recreates by path the objects that scene needs and wires
 * the fields of SupriseUI, SuprisePreview, SupriseEditUI and SupriseNoticeUI. The Loading scene
 * gets only the loading screen. Tests drive input through Input.acceleration and the mouse,
 * advance time with Run, and read GameData, the saved image files and the Host log.
 */
using System.IO;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SurpriseTests : TestKit
    {
        /// <summary>
        /// Ui ends in a slash so child paths can be appended to it; TrimEnd('/') gives the
        /// SupriseUI object itself.
        /// </summary>
        const string Ui = "Canvas/SupriseUI/";
        /// <summary>
        /// Gives the path of thumbnail i in the scrolling strip; Item gives card i of the centre
        /// grid. Both run from 0 to 7 in the gallery.
        /// </summary>
        static string Thumb(int i) { return Ui + "ToolView/box1/Scroll/content/" + i; }
        static string Item(int i) { return Ui + "CenterViewPanel/Container/Grid/Item" + i; }

        /// <summary>The scenes' objects, put in place as each scene loads.</summary>
        static void Build(Scene scene, LoadSceneMode mode)
        {
            // The Loading scene needs only its loading screen. Every other scene gets a tagged
            // main camera and an EventSystem.
            if (scene.name == "Loading")
            {
                LoadingScreen();
                return;
            }
            // The tag lets Camera.main find this camera, which Mouse uses to turn world points
            // into screen positions.
            Make("Main Camera", typeof(Camera)).tag = "MainCamera";
            Make("EventSystem", typeof(EventSystem));
            if (scene.name == "SupriseScene") Gallery();
            if (scene.name == "SuprisePreviewScene")
            {
                Make("SuprisePreviewUI/Card/Effect", typeof(SpriteRenderer));
                // The guide starts hidden. The preview turns it on after opening, and a failed
                // pick hides it again.
                Make("SuprisePreviewUI/Guide").SetActive(false);
                var p = Make("SuprisePreviewUI", typeof(SuprisePreview)).GetComponent<SuprisePreview>();
                p.supriseEffect = Find("SuprisePreviewUI/Card/Effect");
                p.guidePhotoSelect = Find("SuprisePreviewUI/Guide");
            }
            if (scene.name == "SupriseEditScene")
            {
                Make("Canvas", typeof(Canvas)).tag = "Canvas";
                Make("Canvas/SupriseEditUI/DragRect");
                var e = Make("Canvas/SupriseEditUI", typeof(SupriseEditUI)).GetComponent<SupriseEditUI>();
                // The head sits on its own "Card" root with DragAndScale, so mouse drags can move
                // it. The frame takes its sprite from Resources.
                e.supriseEffectObj = Make("Card/Head", typeof(SpriteRenderer), typeof(DragAndScale));
                e.frameObj = Make("Card/Frame", typeof(SpriteRenderer));
                e.frameObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Suprise/SupriseFrame");
                e.frameObj.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
            }
        }

        /// <summary>
        /// Builds the gallery: eight thumbnails in one ToggleGroup, each with Locked and Image
        /// children, eight matching cards, the rate-us view, and Save, Share and Edit buttons. The
        /// shaking notice goes in its own PopupCanvas root. The CenterView shares the thumbnails'
        /// PageIndicator, which keeps the chosen thumbnail and the shown page in step.
        /// </summary>
        static void Gallery()
        {
            Make("Canvas", typeof(Canvas), typeof(CanvasGroup)).tag = "Canvas";
            string content = Ui + "ToolView/box1/Scroll/content";
            Make(Ui + "ToolView/box1/Scroll", typeof(ScrollRect));
            Make(content, typeof(GridLayoutGroup), typeof(PageIndicator), typeof(ToggleGroup));
            for (int i = 0; i < 8; i++)
            {
                // All thumbnails share one group, so turning one on turns the others off.
                Make(Thumb(i), typeof(Toggle)).GetComponent<Toggle>().group = Get<ToggleGroup>(content);
                MakeAll(Thumb(i), typeof(Image), "Locked", "Image", "ItemSelectedParticles");
                MakeAll(Item(i), typeof(Image), "Image", "LockedImage");
            }
            Make("Canvas/popupCanvas2/RateUsView", typeof(Animator));
            MakeAll("Canvas/popupCanvas2/RateUsView", typeof(Button), "BtnClose", "BtnOk");
            Make(Ui + "CenterViewPanel", typeof(CenterView)).GetComponent<CenterView>().pageIndicator = Get<PageIndicator>(content);
            MakeAll(Ui.TrimEnd('/'), typeof(Button), "Save", "Share", "Edit");
            var s = Make(Ui.TrimEnd('/'), typeof(SupriseUI)).GetComponent<SupriseUI>();
            // Edit is wired by a listener here, while Save and Share are handed to SupriseUI as
            // fields.
            Get<Button>(Ui + "Edit").onClick.AddListener(s.OnEditBtn);
            s.savePhotoBtn = Get<Button>(Ui + "Save");
            s.saveAndSharePhotoBtn = Get<Button>(Ui + "Share");
            s.shareAndSavePanel = Make(Ui + "SharePanel").transform;
            // Stays hidden until sharing opens it.
            s.shareAndSavePanel.gameObject.SetActive(false);
            s.centerViewPanel = Find(Ui + "CenterViewPanel");
            s.btnMessage_IMG_Obj_iOS = Make(Ui + "MessageIOS");
            s.btnMessage_IMG_Obj_android = Make(Ui + "MessageAndroid");
            var n = Make("PopupCanvas/Notice", typeof(MeasureShaking), typeof(SupriseNoticeUI)).GetComponent<SupriseNoticeUI>();
            // The notice counts the shakes its MeasureShaking reports.
            n.measureShaking = n.GetComponent<MeasureShaking>();
            n.spineBoxObj = Make("PopupCanvas/Notice/Box", typeof(SkeletonAnimation));
            n.closeBtnObj = Make("PopupCanvas/Notice/Close", typeof(Button));
        }

        static SkeletonAnimation Box { get { return Get<SkeletonAnimation>("PopupCanvas/Notice/Box"); } }
        /// <summary>
        /// Name of the animation playing on track 0 of the notice's Spine box.
        /// </summary>
        static string Playing { get { return Box.state.GetCurrent(0).Animation.Name; } }
        /// <summary>
        /// Pages are 100 units apart here, so page 1 sits at -100, page 2 at -200 and page 3 at
        /// -300.
        /// </summary>
        static float GridX { get { return ((RectTransform)Find(Ui + "CenterViewPanel/Container/Grid").transform).anchoredPosition.x; } }

        static void Shake()
        {
            // Flips y to the opposite sign of its current value; 0 is not above zero, so the first
            // call gives +3. Each call is a jump of 6, and the 0.6 seconds let the next call count
            // as a shake of its own.
            Input.acceleration = new Vector3(0, Input.acceleration.y > 0 ? -3 : 3, 0);
            Run(0.6f);
        }

        static void Tap()
        {
            // Holds the button down for exactly one Host frame, then lets 0.3 seconds pass for the
            // reaction.
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Run(0.3f);
        }

        static void Drag(CenterView view, float dx)
        {
            // A single begin, move and end with horizontal delta dx. The page it settles on is
            // CenterView's choice: for example, -40 stays on page 0 and -500 reaches the last
            // page.
            view.OnBeginDrag(new PointerEventData());
            view.OnDrag(new PointerEventData { delta = new Vector2(dx, 0) });
            view.OnEndDrag(new PointerEventData());
        }

        [Fact]
        public void ThreeShakesOpenTheBoxAndTheNextCardFliesToTheGallery()
        {
            Host.Platform = RuntimePlatform.Android;
            // Card 2 is next to reveal, so the open box shows attachment "surprise1_2", and
            // afterwards the index moves on to 3.
            GameData.instance.setSurpriseIndex(2);
            SceneManager.sceneLoaded += Build;
            // The notice opens over the gallery, which takes no input until the notice is gone.
            UIManager.OpenSupriseNoticeScene(0, true);
            Run(0.5f);
            Assert.Equal("standby1", Playing);
            Assert.False(Get<CanvasGroup>("Canvas").interactable);
            Shake(); // during standby1: not counted
            Tap();   // on the phone only shaking opens it
            // The looping standby2 needs three shakes. After two it still waits, and the third
            // starts "open" with the close button hidden.
            Assert.Equal("standby2", Playing);
            Assert.True(Box.state.GetCurrent(0).Loop);
            Shake();
            Shake();
            Assert.Equal("standby2", Playing);
            Shake();
            Assert.Equal("open", Playing);
            Assert.Equal("surprise1_2", Box.skeleton.FindSlot("surprise1_0").Attachment.Name);
            Assert.False(Find("PopupCanvas/Notice/Close").activeSelf);

            // Five seconds later the box plays "frameout" and card 2 is unlocked and shown in its
            // thumbnail and card, while the popup is still up.
            Run(5);
            Assert.Equal("frameout", Playing);
            Assert.True(GameData.instance.isSupriseUnlocked(2));
            Assert.Equal(3, GameData.instance.getSurpriseIndex());
            Assert.True(Find(Thumb(2) + "/Image").activeSelf);
            Assert.False(Find(Thumb(2) + "/Locked").activeSelf);
            Assert.True(Find(Item(2) + "/Image").activeSelf);
            Assert.True(Find("PopupCanvas").activeSelf);

            // Eight seconds more and the popup is hidden, the gallery takes input again, rate-us
            // appears, and the view has moved to card 2 with its thumbnail on.
            Run(8);
            Assert.False(Find("PopupCanvas").activeSelf);
            Assert.True(Get<CanvasGroup>("Canvas").interactable && Get<CanvasGroup>("Canvas").blocksRaycasts);
            Assert.True(Find("Canvas/popupCanvas2/RateUsView").activeSelf);
            Assert.Equal(2, Get<CenterView>(Ui + "CenterViewPanel").currentPage);
            Assert.Equal(-200f, GridX, 2);
            Assert.True(Get<Toggle>(Thumb(2)).isOn);
            Assert.Equal(2, GameData.supriseEditIndex);
        }

        [Fact]
        public void OffThePhoneATapOpensTheBoxAndCloseReturnsToTheCamera()
        {
            SceneManager.sceneLoaded += Build;
            // Without the Android setting one tap opens the box, which shows card 0 because the
            // index was never set.
            UIManager.OpenSupriseNoticeScene(0, true);
            Run(0.2f);
            Tap();
            Assert.Equal("open", Playing);
            Assert.Equal("surprise1_0", Box.skeleton.FindSlot("surprise1_0").Attachment.Name);
            // Closing goes back to the camera through the Loading scene, with DIYEffectScene as
            // its next scene.
            Get<SupriseNoticeUI>("PopupCanvas/Notice").OnCloseBtn();
            Run(0.1f);
            Assert.True(Logged("Scene loaded: Loading"));
            Assert.Equal("DIYEffectScene", Loading.nextScene);
        }

        [Fact]
        public void TheGalleryPagesItsCardsAndSavesAndSharesOne()
        {
            Host.Platform = RuntimePlatform.Android;
            // Cleared so the check after sharing shows that sharing filled it.
            GameData.shareImgBytes = null;
            // Cards 0 and 3 are unlocked, and only card 3 gets a saved 60 by 80 photo, which its
            // card image then shows.
            GameData.instance.unlockSuprise(0);
            GameData.instance.unlockSuprise(3);
            File.WriteAllBytes(GameData.instance.getSuprisePhotoSavePath(3), new Texture2D(60, 80).EncodeToPNG());
            SceneManager.sceneLoaded += Build;
            UIManager.OpenSupriseScene(0, true);
            Run(0.2f);
            Assert.False(Find("PopupCanvas").activeSelf); // opened without the notice
            Assert.True(Get<CanvasGroup>("Canvas").interactable);
            for (int i = 0; i < 8; i++)
            {
                bool open = i == 0 || i == 3;
                Assert.Equal(open, Find(Thumb(i) + "/Image").activeSelf);
                Assert.Equal(!open, Find(Thumb(i) + "/Locked").activeSelf);
                Assert.Equal(open, Find(Item(i) + "/Image").activeSelf);
            }
            Assert.Equal(60, Get<Image>(Item(3) + "/Image").sprite.texture.width);
            Assert.True(Get<Toggle>(Thumb(0)).isOn);
            // Save starts disabled on card 0, which has no saved photo; on card 3, which has one,
            // it is enabled below.
            Assert.False(Get<Button>(Ui + "Save").interactable);

            var view = Get<CenterView>(Ui + "CenterViewPanel");
            // A drag of 60 to the left moves one page at once, turning thumbnail 1 on and setting
            // the edit index without a wait.
            Drag(view, -60);
            Assert.Equal(1, view.currentPage);
            Assert.True(Get<Toggle>(Thumb(1)).isOn);
            Assert.Equal(1, GameData.supriseEditIndex);

            // Choosing a thumbnail moves the view instead. After a second it is on page 3, at
            // -300.
            Get<Toggle>(Thumb(3)).isOn = true;
            Run(1);
            Assert.Equal(3, GameData.supriseEditIndex);
            Assert.Equal(3, view.currentPage);
            Assert.Equal(-300f, GridX, 2);
            Assert.True(Get<Button>(Ui + "Save").interactable);

            var ui = Get<SupriseUI>(Ui.TrimEnd('/'));
            // Saving logs the permission grant first, then writes exactly one file to the album
            // folder under the data folder.
            ui.OnOkBtn();
            Run(0.5f);
            Assert.True(Logged("Permission: 8388608 granted"));
            Assert.True(Logged("Alert: Photo saved in album."));
            Assert.Single(Directory.GetFiles(Path.Combine(Data, "Album", "CrazyAnimalSelfie")));
            // Sharing shows the share panel and fills shareImgBytes. Cancel then goes straight to
            // DIYEffectScene with no Loading scene.
            ui.OnSahreBtn();
            Run(0.2f);
            Assert.True(Find(Ui + "SharePanel").activeSelf);
            Assert.NotNull(GameData.shareImgBytes);
            ui.OnCancelBtn();
            Run(0.1f);
            Assert.True(Logged("Scene loaded: DIYEffectScene"));
        }

        [Fact]
        public void APickedPhotoBecomesTheHeadOfTheSavedCard()
        {
            Host.Platform = RuntimePlatform.Android;
            // Card 2 already has a 50 by 50 head file and a saved placement; card 3 is unlocked
            // with neither.
            GameData.instance.unlockSuprise(2);
            GameData.instance.unlockSuprise(3);
            string head = GameData.instance.getSupriseHeadSavePath(2);
            File.WriteAllBytes(head, new Texture2D(50, 50).EncodeToPNG());
            GameData.instance.setSupriseEffectInfo(new SupriseEffectInfo { customHeadPath = head, pos = new Vector3(0.5f, 1, 0),
                scale = new Vector3(2, 2, 1), rotate = new Vector3(0, 0, 30) }, 2);
            // The photo the picker will return, 200 by 300.
            Host.PickedPhoto = Path.Combine(Data, "pick.png");
            File.WriteAllBytes(Host.PickedPhoto, new Texture2D(200, 300).EncodeToPNG());
            SceneManager.sceneLoaded += Build;
            UIManager.OpenSupriseScene(0, true);
            Run(0.2f);
            Get<Toggle>(Thumb(1)).isOn = true;                     // a locked card: Edit does nothing
            Click(Ui + "Edit");
            Run(0.2f);
            Assert.False(Logged("Scene loaded: Loading"));
            Get<Toggle>(Thumb(2)).isOn = true;
            Click(Ui + "Edit");
            Run(5.5f);                                             // through the loading screen
            Assert.Equal(450, Get<SpriteRenderer>("SuprisePreviewUI/Card/Effect").sprite.texture.width);
            Assert.True(Find("SuprisePreviewUI/Guide").activeSelf);
            // A tap over UI does not start the picker. A tap elsewhere does, and moves on through
            // Loading.
            Host.PointerOverUI = true;
            Tap();
            Assert.False(Logged("Photo picker"));
            Host.PointerOverUI = false;
            Tap();
            Assert.True(Logged("Scene loaded: Loading"));
            Run(5.5f); // the picker's success, through the loading screen
            // The picked photo's bytes replace the head file and become the head, placed with card
            // 2's saved position, scale and rotation.
            var headObj = Get<SpriteRenderer>("Card/Head");
            Assert.Equal(200, headObj.sprite.texture.width);
            Assert.Equal(File.ReadAllBytes(Host.PickedPhoto), File.ReadAllBytes(head));
            Assert.Equal(new Vector3(0.5f, 1, 0), headObj.transform.localPosition);
            Assert.Equal(new Vector3(2, 2, 1), headObj.transform.localScale);
            Assert.Equal(30f, headObj.transform.localEulerAngles.z, 2);

            // The drag ends at (-1, 0), and that point becomes the saved position while the head
            // path and rotation are kept. The preview then shows the 864-wide saved card.
            MouseDrag(0.5f, 1, -1, 0);           // the player moves the head
            Get<SupriseEditUI>("Canvas/SupriseEditUI").OnOkBtn();
            Run(5.5f);
            var card = ReadImage(GameData.instance.getSuprisePhotoSavePath(2));
            Assert.Equal(864, card.width); // the frame's area: 4.5 x 6 units at 192 px a unit
            Assert.Equal(1152, card.height);
            SupriseEffectInfo info = GameData.instance.getSupriseEffectInfo(2);
            Assert.Equal(head, info.customHeadPath);
            Assert.Equal(new Vector3(-1, 0, 0), info.pos);
            Assert.Equal(30f, info.rotate.z, 2);
            Assert.Equal(864, Get<SpriteRenderer>("SuprisePreviewUI/Card/Effect").sprite.texture.width);
            Assert.Equal(1.25 * 1000 / 1920, Find("SuprisePreviewUI/Card").transform.localScale.x, 3);

            // A second card in the same run: its head follows the drag too.
            Get<SuprisePreview>("SuprisePreviewUI").OnBackBtn();
            Run(5.5f);
            Get<Toggle>(Thumb(3)).isOn = true;
            Click(Ui + "Edit");
            Run(5.5f);
            Tap();
            Run(5.5f);
            // Card 3 has no saved placement, and the drag from the origin to (1, 0) still saves
            // its end point.
            MouseDrag(0, 0, 1, 0);
            Get<SupriseEditUI>("Canvas/SupriseEditUI").OnOkBtn();
            Run(5.5f);
            Assert.Equal(new Vector3(1, 0, 0), GameData.instance.getSupriseEffectInfo(3).pos);
        }

        [Fact]
        public void LeavingTheGalleryEndsItsSchedules()
        {
            SceneManager.sceneLoaded += Build;
            UIManager.OpenSupriseScene(0, true);
            Run(0.5f);
            Get<SupriseUI>(Ui.TrimEnd('/')).OnCancelBtn();         // back to the camera before the thumbnails slide in
            // One second later the camera scene is loaded with the EventSystem on and no exception
            // logged, even though the gallery was left mid-way.
            Run(1);
            Assert.True(Logged("Scene loaded: DIYEffectScene"));
            Assert.True(Get<EventSystem>("EventSystem").enabled);
            Assert.False(Logged("Exception"));
        }

        [Fact]
        public void AFailedPickLeavesThePreviewAndTheEditorsBackReturnsToIt()
        {
            Host.Platform = RuntimePlatform.Android;
            SceneManager.sceneLoaded += Build;
            // No PickedPhoto is set, so the tap's pick fails. The failure is logged, the guide is
            // hidden and marked as seen, and the preview stays.
            UIManager.OpenSuprisePreviewScene(0, true);
            Run(0.2f);
            Tap();
            Assert.True(Logged("OnAvaterCallBack: AVATAR_RESULT_FAILED"));
            Assert.False(Find("SuprisePreviewUI/Guide").activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("SurprisePhotoSelectGuided"));
            Assert.False(Logged("Scene loaded: Loading"));

            // With no head file the editor logs the texture load error. Its back button returns to
            // the preview scene, whose load leaves no Canvas.
            UIManager.OpenSupriseEditScene(0, true);
            Run(0.2f);
            Assert.True(Logged("LoadTexture www.error"));
            Get<SupriseEditUI>("Canvas/SupriseEditUI").OnBackBtn();
            Run(5.5f);
            Assert.True(Find("SuprisePreviewUI"));
            Assert.Null(Find("Canvas"));
        }

        [Fact]
        public void TheCenterViewSettlesOnTheNearestPageWithinItsPages()
        {
            // Three cards, so pages run from 0 to 2 and the grid's x stays between 0 and -200.
            MakeAll("View/Container/Grid", typeof(Image), "Item0", "Item1", "Item2");
            var view = Make("View", typeof(CenterView)).GetComponent<CenterView>();
            view.pageIndicator = Make("Thumbs", typeof(PageIndicator)).GetComponent<PageIndicator>();
            var grid = (RectTransform)Find("View/Container/Grid").transform;
            int reports = 0;
            view.onPageChange.AddListener(() => reports++);
            Run(0.1f);
            // Within 0.1 seconds the view registers itself with the indicator.
            Assert.Same(view, Get<PageIndicator>("Thumbs").iPage);

            // A short drag settles back on page 0 without reporting a change.
            Drag(view, -40);
            Run(1);
            Assert.Equal(0, view.currentPage);
            Assert.Equal(0, reports);
            Assert.Equal(0f, grid.anchoredPosition.x, 2);

            // A long drag goes no further than the last page, 2, and reports once.
            Drag(view, -500);
            Run(1);
            Assert.Equal(2, view.currentPage);
            Assert.Equal(1, reports);
            Assert.Equal(-200f, grid.anchoredPosition.x, 2);

            // ShowPage moves the grid over time, while GotoPage with false jumps at once. Each of
            // them reports a change, making three in all.
            view.ShowPage(1);
            Assert.Equal(-200f, grid.anchoredPosition.x, 2);
            Run(1);
            Assert.Equal(-100f, grid.anchoredPosition.x, 2);
            view.GotoPage(0, false);
            Assert.Equal(0f, grid.anchoredPosition.x, 2);
            Assert.Equal(3, reports);
        }

        [Fact]
        public void OnlyAJumpOfTheAccelerationIsAShakeAndOnceAShake()
        {
            var shaker = Make("Shaker", typeof(MeasureShaking)).GetComponent<MeasureShaking>();
            int shakes = 0;
            // OnShake receives the shaker's own transform.
            shaker.OnShake = t => { Assert.Same(shaker.transform, t); shakes++; };
            Input.acceleration = new Vector3(0, -1, 0);
            Run(0.1f);
            // From rest at -1 in y, a tilt to (0.6, -0.8, 0.5) held for 0.6 seconds counts no
            // shake.
            Input.acceleration = new Vector3(0.6f, -0.8f, 0.5f); // a tilt
            Run(0.6f);
            Assert.Equal(0, shakes);
            // A jump to +2 and back to -2 in the next frame counts once. Another jump to +2 after
            // 0.6 seconds counts again.
            Input.acceleration = new Vector3(0, 2, 0);
            Host.Frame();
            Input.acceleration = new Vector3(0, -2, 0); // the same shake swinging back
            Run(0.6f);
            Assert.Equal(1, shakes);
            Input.acceleration = new Vector3(0, 2, 0);
            Run(0.1f);
            Assert.Equal(2, shakes);
        }
    }
}
