/*
 * Checks the photo decoration screen end to end on a scene assembled in code. BuildScene wires a
 * Decoration, Doodle, PhotoDecoration and photo album onto a canvas. The helpers drive that scene
 * by toggling tabs, moving the simulated mouse or touches, and stepping host frames. Screen
 * coordinates center on (540, 960), and the tests treat 192 screen pixels as one world unit. Each
 * test puts its GameData values and image files in place before the scene is built. The longest
 * test reaches the screen from Home through a scene-load hook and saves twice.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Relies on the TestKit helpers Make, Find, Get, Click and Run, and on its Host for frames,
    /// prefabs, platform and the log that assertions search.
    /// </summary>
    public class DecorationTests : TestKit
    {
        /// <summary>The PhotoDecoration scene as Decoration, Doodle, PhotoDecoration and the album look it up.</summary>
        static Decoration BuildScene()
        {
            // Registered so the item bar can add a [LOCK] child to locked items, as the first test
            // checks for item 2.
            Host.Prefabs["Prefabs/Lock"] = new GameObject("Lock");
            Make("Main Camera", typeof(Camera)).tag = "MainCamera";
            GameObject canvas = Make("Canvas", typeof(Canvas), typeof(TransformGuid));
            canvas.tag = "Canvas";
            // The lower-left object doubles as the scale hint: the first test sees it shown after
            // a sticker is added and hidden on the first press.
            canvas.GetComponent<TransformGuid>().lbGuid = Make("Canvas/lb");
            canvas.GetComponent<TransformGuid>().rtGuid = Make("Canvas/rt");
            MakeAll("Canvas/UI", typeof(Toggle), "Tabs/Frame", "Tabs/Sticker", "Tabs/Pen", "Tabs/Text", "ScrollRect/Item");
            MakeAll("Canvas/UI", typeof(Button), "AlbumBtn", "SaveBtn", "PhotoAlbum/BackButton");
            Make("Canvas/UI/ScrollRect/content");
            Make("Canvas/UI/ScrollRect/Item/Icon", typeof(Image));
            // There are four album slots, PhotoBox1 to PhotoBox4. The Button sits on each slot,
            // and the Image that shows its thumbnail sits on the PhotoBox2 child inside it.
            for (int i = 1; i <= 4; i++) Make("Canvas/UI/PhotoAlbum/PhotoBox" + i + "/PhotoBox2", typeof(Image)).transform.parent.gameObject.AddComponent<Button>();
            // PhotoAlbumUI is added after SetActive(false), so its Awake waits until the album is
            // first opened.
            GameObject album = Make("Canvas/UI/PhotoAlbum", typeof(Animator));
            album.SetActive(false);
            album.AddComponent<PhotoAlbumUI>();
            // These two markers bound the area a save captures: 5.4 by 9.6 world units. At 192
            // pixels per unit the width is 1036.8, which gives the 1036-pixel-wide saved image.
            Make("LeftBottom").transform.position = new Vector3(-2.7f, -4.8f, 0);
            Make("RightTop").transform.position = new Vector3(2.7f, 4.8f, 0);
            var doodle = Make("Doodle", typeof(Doodle)).GetComponent<Doodle>();
            doodle.painter = Make("Doodle/Painter", typeof(RenderTexturePainter)).GetComponent<RenderTexturePainter>();
            Decoration deco = Make("Decoration", typeof(Decoration)).GetComponent<Decoration>();
            deco.photo = Make("Decoration/Photo", typeof(SpriteRenderer));
            deco.frame = Make("Decoration/Frame", typeof(SpriteRenderer));
            deco.canvas = canvas;
            deco.doodleObj = Find("Doodle");
            // PhotoDecoration sits on Canvas/UI itself and gets the Decoration transform, so
            // stickers and texts it adds are found as Decoration's children.
            deco.photoDecoration = Make("Canvas/UI", typeof(PhotoDecoration)).GetComponent<PhotoDecoration>();
            deco.photoDecoration.decorationRoot = deco.transform;
            doodle.photoDecoration = deco.photoDecoration;
            return deco;
        }

        /// <summary>Opens the tab (its bar is rebuilt at the frame's end), then picks the item in the bar.</summary>
        static void Pick(string tab, string item)
        {
            // Switching the toggle off first makes setting it on a real change, so the tab's
            // handler runs even when that tab was already open.
            Get<Toggle>("Canvas/UI/Tabs/" + tab).isOn = false;
            Get<Toggle>("Canvas/UI/Tabs/" + tab).isOn = true;
            // Without this frame the bar's children would still be the previous tab's items.
            Host.Frame();
            Get<Toggle>("Canvas/UI/ScrollRect/content/" + item).isOn = true;
        }

        static void Pointer(float x, float y, bool down)
        {
            // Sets the simulated mouse position and button 0, then steps one frame so Update sees
            // the change. A drag is two presses at different positions followed by a release.
            Input.mousePosition = new Vector3(x, y, 0);
            Input.SetMouseButton(0, down);
            Host.Frame();
        }

        static void Touches(params float[] xs)
        {
            // Every finger shares y = 960 and takes its index as fingerId. A single finger reports
            // Began and two or more report Moved. A pinch is therefore one finger, then two at
            // widening spacing, then Touches() with none to lift them.
            Input.SetTouches(xs.Select((x, i) => new Touch { fingerId = i, position = new Vector2(x, 960), phase = xs.Length == 1 ? TouchPhase.Began : TouchPhase.Moved }).ToArray());
            Host.Frame();
        }

        static void WriteJpg(string path, int width)
        {
            // Writes a blank texture of the given width and height 8 as a JPG; tests tell such
            // images apart afterwards by width alone.
            File.WriteAllBytes(path, new Texture2D(width, 8).EncodeToJPG());
        }

        /// <summary>Home's photo button: Home asks for its permission, answered on its canvas, then decoration opens.</summary>
        static Decoration FromHome()
        {
            // The final false opens Home without its intro. The 6.5 s run covers the permission
            // prompt, the Loading scene and the switch to PhotoDecoration.
            UIManager.OpenHomeScene(0, true, false);
            Run(0.1f);
            Click("Canvas/home/PhotoDecorationBtnAnim/btn_photo_album");
            Run(6.5f);
            return Get<Decoration>("Decoration");
        }

        [Fact]
        public void DecoratePhotoAndSaveIt()
        {
            Host.Platform = RuntimePlatform.Android;
            GameData.instance.capturedTexture = new Texture2D(720, 1280);   // the photo the camera took
            // Builds each scene as it loads. Loading gets the loading screen; every other scene
            // gets an EventSystem, and Home and PhotoDecoration also get their objects.
            SceneManager.sceneLoaded += (s, m) =>
            {
                if (s.name == "Loading") { LoadingScreen(); return; }
                Make("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
                if (s.name == "Home") HomeTests.BuildHome();
                if (s.name == "PhotoDecoration") BuildScene();
            };
            Decoration deco = FromHome();
            Assert.Equal(0.78125f, deco.photo.transform.localScale.x, 4);

            Transform bar = Find("Canvas/UI/ScrollRect/content").transform;
            Assert.Equal(10, bar.childCount);                      // the blank frame, then nine
            // Item 1 is free and item 2 carries a lock marker. Frame 1 is then picked and, after
            // 0.1 s, applied as the 720-wide frame sprite.
            Assert.Null(bar.Find("1/[LOCK]"));
            Assert.NotNull(bar.Find("2/[LOCK]"));
            Pick("Frame", "1");
            Run(0.1f);
            Assert.Equal(720, deco.frame.GetComponent<SpriteRenderer>().sprite.texture.width);

            // Sticker item n loads Stickers_2_{n+1}: item 0 here gives Stickers_2_1, and item 2 in
            // a later test gives Stickers_2_3.
            Pick("Sticker", "0");
            Transform sticker = deco.transform.Find("Sticker");
            Assert.Equal("Stickers_2_1", sticker.GetComponent<SpriteRenderer>().sprite.name);
            Host.Frame();
            Assert.True(Find("Canvas/lb").activeSelf);             // the scale hint
            // The first press hides the hint. Keeping the button down and moving 192 pixels right
            // drags the sticker one world unit, to x 1.
            Pointer(540, 960, true);
            Assert.False(Find("Canvas/lb").activeSelf);
            Pointer(732, 960, true);                               // 192 px: one world unit
            Pointer(732, 960, false);
            Assert.Equal(1f, sticker.position.x, 3);
            // One finger goes down, then two fingers 100 px apart, then 300 px apart. Growth of
            // 200 px adds 0.1 per 100 px, taking the scale from 1 to 1.2.
            Touches(732);
            Touches(732, 832);
            Touches(732, 1032);                                    // 200 px wider: two scale units
            Touches();
            Assert.Equal(1.2f, sticker.localScale.x, 3);
            // Picking another sticker once the hint has been dismissed keeps it hidden and stores
            // ParticleGuided as 1 in PlayerPrefs.
            Pick("Sticker", "2");
            Run(0.2f);
            Assert.False(Find("Canvas/lb").activeSelf);            // for good
            Assert.Equal(1, PlayerPrefs.GetInt("ParticleGuided"));

            // Pen item 3 paints where the pointer presses. Screen (540, 960) lands on canvas pixel
            // (300, 500), and each 192 screen pixels to the right move 100 canvas pixels, so 732
            // lands on x 400.
            Pick("Pen", "3");
            Pointer(540, 960, true);
            Pointer(540, 960, false);
            Texture2D paint = Get<SpriteRenderer>("Doodle/Painter").sprite.texture;
            Assert.Equal(new Color32(1, 255, 75, 255), (Color32)paint.GetPixel(300, 500));
            Pick("Sticker", "2");                                  // another item type ends the pen
            // With a sticker selected, the same press and drag moves the sticker and leaves canvas
            // pixel (400, 500) clear.
            Pointer(540, 960, true); Pointer(732, 960, true); Pointer(732, 960, false);
            Assert.Equal(0, ((Color32)paint.GetPixel(400, 500)).a);
            Pick("Pen", "3");
            // Back on the pen, a press at 732 paints that pixel.
            Pointer(732, 960, true); Pointer(732, 960, false);
            Assert.Equal(255, ((Color32)paint.GetPixel(400, 500)).a);
            // Choosing pen item 0 without any stroke clears the earlier dot at (300, 500), so
            // picking that item removes paint already on the canvas.
            Pick("Pen", "0");
            Assert.Equal(0, ((Color32)paint.GetPixel(300, 500)).a);

            // The text item adds a PinText sprite that can be dragged and scaled, and dragging is
            // switched on.
            Pick("Text", "0");
            Assert.Equal("Dialogbox_2_1", deco.transform.Find("PinText").GetComponent<SpriteRenderer>().sprite.name);
            Assert.NotNull(deco.transform.Find("PinText").GetComponent<DragAndScale>());
            Assert.True(DragAndScale.usefull);

            // Saving writes IMG_0001.jpg into the album folder under Data and logs the alert. With
            // the default surprise index, it then opens the surprise scene with its notice flag
            // set.
            Click("Canvas/UI/SaveBtn");
            Run(1.5f);
            Texture2D saved = ReadImage(Path.Combine(Data, "Album", "CrazyAnimalSelfie", "IMG_0001.jpg"));
            Assert.Equal(1036, saved.width);                       // the area between the markers
            Assert.True(Logged("Alert: Photo saved in album."));
            Assert.True(Logged("Scene loaded: SupriseScene") && UIManager.openSupriseSceneWithNotice);

            // Home asks again on the way back; the next save still reaches PluginManager.
            FromHome();
            // The second save takes the next number, IMG_0002.jpg, and no exception may appear
            // anywhere in the run's log.
            Click("Canvas/UI/SaveBtn");
            Run(1.5f);
            Assert.True(File.Exists(Path.Combine(Data, "Album", "CrazyAnimalSelfie", "IMG_0002.jpg")));
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void AlbumHandsAPickedPhotoToDecoration()
        {
            // Creates five photos whose names sort in the order of i, with widths 21 to 25, and
            // five clip frames of width 10. The clip flag makes the scene show those frames in
            // place of the photo.
            for (int i = 1; i <= 5; i++) WriteJpg(GameData.instance.getPhotoSaveDir() + "2024010100000" + i + ".jpg", 20 + i);
            for (int i = 0; i < 5; i++) WriteJpg(GameData.instance.getVideoSaveDir() + i + ".jpg", 10);
            GameData.instance.isCapturedVideo = true;                // a clip is being decorated
            GameData.instance.capturedTexture = new Texture2D(720, 1280);
            Decoration deco = BuildScene();
            Run(0.1f);
            // Offsets the photo so the pick below can be seen to reset its position.
            deco.photo.transform.localPosition = new Vector3(1, 1, 0);
            Click("Canvas/UI/AlbumBtn");
            Run(0.3f);
            // Dragging is switched off while the album is open.
            Assert.False(DragAndScale.usefull);
            // The four slots show the highest-named photos first, widths 25, 24, 23 and 22, which
            // leaves out the 21-wide one.
            Assert.Equal(new[] { 25, 24, 23, 22 }, Enumerable.Range(1, 4).Select(i => Get<Image>("Canvas/UI/PhotoAlbum/PhotoBox" + i + "/PhotoBox2").sprite.texture.width));
            // Slot 2 holds the 24-wide photo. Picking it replaces the photo at once, recentred at
            // scale 1, while the album takes between 0.4 and 0.6 s to close.
            Click("Canvas/UI/PhotoAlbum/PhotoBox2");
            Assert.Equal(24, deco.photo.GetComponent<SpriteRenderer>().sprite.texture.width);
            Assert.Equal(Vector3.zero, deco.photo.transform.localPosition);
            Assert.Equal(1f, deco.photo.transform.localScale.x);
            Run(0.4f);
            Assert.True(Find("Canvas/UI/PhotoAlbum").activeSelf);
            Run(0.2f);
            Assert.False(Find("Canvas/UI/PhotoAlbum").activeSelf);
            Assert.Equal(24, deco.photo.GetComponent<SpriteRenderer>().sprite.texture.width);   // the clip is gone
            Assert.True(DragAndScale.usefull);

            // The back button closes the album within 0.6 s without picking anything.
            Click("Canvas/UI/AlbumBtn");
            Click("Canvas/UI/PhotoAlbum/BackButton");
            Run(0.6f);
            Assert.False(Find("Canvas/UI/PhotoAlbum").activeSelf);
        }

        [Fact]
        public void ClipFramesPlayInTurnAtFramesOverFiveSeconds()
        {
            // Creates ten clip frames with widths 10 to 19, so each shown frame can be identified
            // by width; the photo is 480 wide.
            for (int i = 0; i < 10; i++) WriteJpg(GameData.instance.getVideoSaveDir() + i + ".jpg", 10 + i);
            GameData.instance.isCapturedVideo = true;
            GameData.instance.capturedTexture = new Texture2D(480, 640);
            Decoration deco = BuildScene();
            var shown = new List<int>();
            // 160 host frames span the whole loop and the return to the first clip frame.
            for (int f = 0; f < 160; f++)
            {
                Host.Frame();
                shown.Add(deco.photo.GetComponent<SpriteRenderer>().sprite.texture.width);
            }
            // The photo first; 10 frames give 2 fps: each shows for half a second, then the clip loops.
            Assert.Equal(Enumerable.Range(10, 10).Prepend(480).Append(10), shown.Where((w, i) => i == 0 || w != shown[i - 1]));
            // Timing is checked by when width 11, the second clip frame, first shows: between host
            // frames 14 and 16.
            Assert.InRange(shown.IndexOf(11), 14, 16);
        }

        [Fact]
        public void NoPhotoStillDecoratesAndEmptySlotsDoNothing()
        {
            // With no captured texture and no photo files, the scene must start without exceptions
            // and leave the photo sprite empty, yet stickers still apply.
            Decoration deco = BuildScene();
            Run(0.1f);
            Assert.False(Logged("Exception"));
            Assert.Null(deco.photo.GetComponent<SpriteRenderer>().sprite);
            Pick("Sticker", "2");
            Assert.Equal("Stickers_2_3", deco.transform.Find("Sticker").GetComponent<SpriteRenderer>().sprite.name);

            // With no photos on disk, clicking the first slot does nothing: a second later the
            // album is still open and the photo still empty.
            Click("Canvas/UI/AlbumBtn");
            Run(0.1f);
            Click("Canvas/UI/PhotoAlbum/PhotoBox1");
            Run(1);
            Assert.True(Find("Canvas/UI/PhotoAlbum").activeSelf);
            Assert.Null(deco.photo.GetComponent<SpriteRenderer>().sprite);
        }

        [Fact]
        public void SaveWithEveryCardUnlockedOffersNoBox()
        {
            Host.Platform = RuntimePlatform.Android;
            // Surprise index 8 is the state this test treats as every card unlocked. Saving still
            // logs the alert but never loads the surprise scene.
            GameData.instance.setSurpriseIndex(8);
            BuildScene();
            Run(0.1f);
            Click("Canvas/UI/SaveBtn");
            Run(2);
            Assert.True(Logged("Alert: Photo saved in album."));
            Assert.False(Logged("SupriseScene"));
        }

        [Fact]
        public void PainterJoinsStrokesInsideTheMaskAndErases()
        {
            Make("Main Camera", typeof(Camera)).tag = "MainCamera";
            var painter = Make("Face", typeof(RenderTexturePainter)).GetComponent<RenderTexturePainter>();
            // The canvas is 400 x 400 and the 200 x 200 mask is opaque on its left half, so only
            // canvas x below 200 takes paint. Screen (540, 960) maps to canvas (200, 200), and 192
            // screen pixels map to 100 canvas pixels.
            painter.canvasWidth = painter.canvasHeight = 400;
            painter.maskTexture = new Texture2D(200, 200);            // opaque only on the left half
            painter.maskTexture.SetPixels32(Enumerable.Range(0, 200 * 200).Select(i => new Color32(0, 0, 0, (byte)(i % 200 < 100 ? 255 : 0))).ToArray());
            painter.penColor = Color.red;
            painter.Init();
            Texture2D canvas = painter.GetComponent<SpriteRenderer>().sprite.texture;
            painter.Drawing(new Vector3(540 - 192, 960, 0));           // canvas x 100
            painter.Drawing(new Vector3(540 + 192, 960, 0));           // canvas x 300
            // EndDraw breaks the stroke. Had the next point joined (300, 200) to (100, 300), the
            // line would cross (150, 275), which is inside the mask and is checked to stay clear.
            painter.EndDraw();
            Assert.Equal(1f, canvas.GetPixel(150, 200).r);            // between the two points
            Assert.Equal(0f, canvas.GetPixel(250, 200).a);            // outside the mask
            painter.Drawing(new Vector3(540 - 192, 1152, 0));          // canvas (100, 300): not joined to (300, 200)
            Assert.Equal(1f, canvas.GetPixel(100, 300).r);
            Assert.Equal(0f, canvas.GetPixel(150, 275).a);
            // In erase mode a single click at canvas (150, 200) clears the red already there.
            painter.isErase = true;
            painter.ClickDraw(new Vector3(540 - 96, 960, 0), null, null, 1);
            Assert.Equal(0f, canvas.GetPixel(150, 200).a);
        }

        [Fact]
        public void DragNeedsAPressOnTheObjectUsefullAndStaysInDragRect()
        {
            Make("Main Camera", typeof(Camera)).tag = "MainCamera";
            GameObject obj = Make("Sticker", typeof(SpriteRenderer), typeof(DragAndScale));
            obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Decoration/Stickers_2_1");
            // Three drags follow: one starting 300 px off the sprite, one with usefull off, and
            // one limited by dragRect. Only the last may move the object.
            obj.GetComponent<DragAndScale>().dragSensitivity = 30;
            DragAndScale.usefull = true;
            Pointer(540 + 300, 960, true);                             // off the sprite
            Pointer(540 + 600, 960, true);
            Pointer(540 + 600, 960, false);
            Assert.Equal(0f, obj.transform.position.x);
            DragAndScale.usefull = false;
            Pointer(540, 960, true);
            Pointer(540 + 192, 960, true);
            Pointer(540 + 192, 960, false);
            Assert.Equal(0f, obj.transform.position.x);
            DragAndScale.usefull = true;
            // A 100 x 100 rect scaled by 0.01 spans one world unit, 0.5 either side of the origin.
            // A 960 px drag (5 units) up and right therefore ends clamped at (0.5, 0.5).
            DragAndScale.dragRect = Make("DragRect").GetComponent<RectTransform>();   // 100 x 100 at the origin
            DragAndScale.dragRect.localScale = new Vector3(0.01f, 0.01f, 1);
            Pointer(540, 960, true);
            Pointer(540 + 960, 960 + 960, true);
            Pointer(540 + 960, 960 + 960, false);
            Assert.Equal(0.5f, obj.transform.position.x, 3);
            Assert.Equal(0.5f, obj.transform.position.y, 3);
        }
    }
}
