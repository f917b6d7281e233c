/*
 * Drives the new-face flow from start to finish: a face is chosen on the selection panel, and the
 * painter scene is coloured, stamped, given an album photo, a nose and a sticker, then saved.
 * After that, the DIY camera scene loads the saved parts. A sceneLoaded handler builds each
 * scene's objects as the scene loads: BuildPainter wires NewFacePattern's fields by reflection,
 * and BuildCamera writes a landmark file and a camera image. Small helpers pick tools and items
 * and read back the painted canvases and added sprites.
 */
using System.IO;
using System.Linq;
using DlibFaceLandmarkDetectorProject;
using OpenCVForUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The mask choice, the new-face painter, its save and the face in the DIY camera.</summary>
    public class NewFaceTests : TestKit
    {
        /// <summary>
        /// Paths for the painter UI, its album, the mask frame prefix (ending in a slash so part
        /// names append directly), the item scroll view and the bar whose children are named by
        /// item number.
        /// </summary>
        const string U = "Canvas/UI", A = "Canvas/Album", P = "NewFace/Frame1/", S = U + "/ItemView/ScrollRect", Bar = S + "/content";
        NewFacePattern painter;

        public NewFaceTests()
        {
            // Every loaded scene gets an EventSystem for clicks and a camera tagged MainCamera,
            // which Camera.main needs for the pinch's screen points; the two scenes under test get
            // their objects as they load.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                Make("EventSystem", typeof(EventSystem));
                Make("Main Camera", typeof(Camera)).tag = "MainCamera";
                if (scene.name == "NewFaceFilterScene") BuildPainter();
                if (scene.name == "DIYEffectScene") BuildCamera();
            };
        }

        /// <summary>The painter scene: the screen's UI and album, and the mask's parts.</summary>
        void BuildPainter()
        {
            Host.Prefabs["Prefabs/Lock"] = new GameObject("Lock");
            var guid = Make("Canvas", typeof(CanvasScaler), typeof(TransformGuid)).GetComponent<TransformGuid>();
            guid.lbGuid = Make("Canvas/lb"); guid.rtGuid = Make("Canvas/rt");
            MakeAll(U, typeof(Button), "Tools/btn_color", "Tools/btn_pattern", "Tools/btn_nose", "Tools/btn_sticker", "btn_save", "btn_back", "btn_album");
            Make(S, typeof(ScrollRect)).GetComponent<ScrollRect>().content = (RectTransform)Make(Bar, typeof(GridLayoutGroup)).transform;
            Make(S + "/Item/Icon", typeof(Image));
            Make(S + "/Item", typeof(Toggle));
            Make(A + "/BackButton", typeof(Button));
            // There are four photo boxes, each an Image child whose parent carries the Button the
            // test clicks.
            for (int i = 1; i <= 4; i++) Make(A + "/PhotoBox" + i + "/PhotoBox2", typeof(Image)).transform.parent.gameObject.AddComponent<Button>();
            // The album starts inactive; opening it with btn_album and then picking a photo leaves
            // it inactive again, as the first test checks.
            Make(A, typeof(Animator)).SetActive(false);
            Find(A).AddComponent<PhotoAlbumUI>();

            painter = Make("NewFace").AddComponent<NewFacePattern>();
            painter.photo = Make("NewFace/Photo", typeof(SpriteRenderer));
            painter.spriteMask = Make("NewFace/Mask", typeof(SpriteMask)).GetComponent<SpriteMask>();
            painter.canvas = Find("Canvas");
            // The two corners at (-2.56, -3) and (2.56, 4.5) span 5.12 by 7.5 world units.
            painter.lb = Make("NewFace/lb"); painter.lb.transform.position = new Vector3(-2.56f, -3, 0);
            painter.rt = Make("NewFace/rt"); painter.rt.transform.position = new Vector3(2.56f, 4.5f, 0);
            painter.frame1Obj = Make("NewFace/Frame1");
            string[] parts = { "Ear", "Nose", "Face" };
            // Each part (ear, nose, face) gets a frame at y 3, -0.2 and 0, a mask with a
            // background, and a canvas whose Coloring draws through its RenderTexturePainter.
            for (int i = 0; i < 3; i++)
            {
                string f = P + parts[i] + "Frame", n = parts[i].ToLower();
                Make(f, typeof(SpriteRenderer)).transform.position = new Vector3(0, new[] { 3f, -0.2f, 0 }[i], 0);
                Make(f + "/Mask/Bg", typeof(SpriteRenderer));
                Make(f + "/Mask", typeof(SpriteMask));
                Make(f + "/Mask/Canvas", typeof(RenderTexturePainter), typeof(Coloring)).GetComponent<Coloring>().painter = Get<RenderTexturePainter>(f + "/Mask/Canvas");
                Set(n + "FrameObj", f); Set(n + "MaskObj", f + "/Mask"); Set(n + "BgObj", f + "/Mask/Bg");
                Set(n + "CavasObj", f + "/Mask/Canvas"); Set("coloring" + parts[i] + "Obj", f + "/Mask/Canvas");
            }
            // A nose mask drawn at half size.
            Find(P + "NoseFrame/Mask").transform.localScale = new Vector3(0.5f, 0.5f, 1);
            painter.eyeFrameObj = Make(P + "EyeFrame", typeof(SpriteRenderer));
            // The UI and the painter reference each other, and every Coloring reports to this same
            // UI.
            var ui = Make(U).AddComponent<NewFaceFilterUI>();
            ui.newFacePattern = painter;
            ui.photoAlbumObj = Find(A);
            painter.photoDecoration = ui;
            foreach (Coloring c in Find("NewFace").GetComponentsInChildren<Coloring>()) c.faceFilterUI = ui;
        }

        /// <summary>
        /// Assigns a public NewFacePattern field by name; for a name that matches no public field,
        /// GetField returns null and SetValue then throws.
        /// </summary>
        void Set(string field, string path) { typeof(NewFacePattern).GetField(field).SetValue(painter, Find(path)); }

        /// <summary>The DIY camera, built minimally: the quad with its parts, and a face to find.</summary>
        void BuildCamera()
        {
            // Writes 68 "x y" lines, ten points per row: x = 10 + (i % 10) * 7 and y = 20 + (i /
            // 10) * 18, so point 13 sits at (31, 38).
            File.WriteAllLines(Path.Combine(Data, "shape_predictor_68_face_landmarks.dat"), Enumerable.Range(0, 68).Select(i => (10 + i % 10 * 7) + " " + (20 + i / 10 * 18)));
            // A 90 by 160 image with one white pixel at its centre is saved as face.png and set as
            // the host's camera image.
            var t = new Texture2D(90, 160);
            t.SetPixel(45, 80, Color.white);
            File.WriteAllBytes(Host.CameraImage = Path.Combine(Data, "face.png"), t.EncodeToPNG());
            Make("Quad", typeof(MeshRenderer), typeof(WebCamTextureToMatHelper));
            foreach (string p in new[] { "eye", "blush", "lips", "nose" }) Make("Quad/" + p, typeof(MeshFilter), typeof(MeshRenderer));
            Make("View").SetActive(false);
            DIYEffectScene d = Find("Quad").AddComponent<DIYEffectScene>();
            d.eyeShadowMeshObj = Find("Quad/eye"); d.blushMeshObj = Find("Quad/blush"); d.lipsMeshObj = Find("Quad/lips"); d.noseMeshObj = Find("Quad/nose");
            d.headSpriteObj = Make("Head", typeof(SpriteRenderer));
            d.noseSpriteObj = Make("NoseSprite", typeof(SpriteRenderer));
            (d.photoTakingOfDIYView = Find("View")).AddComponent<TakingPhotoOfDiy>();
        }

        static void Tap(float x, float y) { Mouse(x, y, true); Mouse(x, y, false); }

        /// <summary>
        /// Clicks a tool button, then runs 0.1 s so the bar can fill with that tool's items.
        /// </summary>
        static void Tool(string tool) { Click(U + "/Tools/btn_" + tool); Run(0.1f); }

        /// <summary>
        /// Opens a tool and turns on the toggle of the bar child named with the item's number.
        /// </summary>
        static void Pick(string tool, int item) { Tool(tool); Get<Toggle>(Bar + "/" + item).isOn = true; }

        static Color32 Paint(string part, int x, int y) { return Get<SpriteRenderer>(P + part + "/Mask/Canvas").sprite.texture.GetPixel(x, y); }

        /// <summary>
        /// Counts pixels with nonzero alpha across all three part canvases; stamps and stickers are
        /// separate sprites, so they leave the count unchanged.
        /// </summary>
        static int Painted() { return new[] { "EarFrame", "NoseFrame", "FaceFrame" }.Sum(f => Get<SpriteRenderer>(P + f + "/Mask/Canvas").sprite.texture.GetPixels32().Count(p => p.a > 0)); }

        static string[] Added(string part, string name) { return Find(P + part).GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == name).Select(r => r.sprite.name).ToArray(); }


        [Fact]
        public void NewFaceIsChosenPaintedSavedAndWornByTheCamera()
        {
            var ui = Make("Panel/FaceSelect", typeof(FaceSelectUI)).GetComponent<FaceSelectUI>();
            Make("Panel/FaceSelect/btn_face4", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => ui.OnFaceBtn(2));
            Click("Panel/FaceSelect/btn_face4");
            Assert.Equal(2, GameData.instance.currentNewFaceFilterIndex);
            var panel = (RectTransform)Find("Panel").transform;
            // The click pivots the panel at (1, 0.1) and plays sound "17". By 1.05 s the panel's
            // scale is 1.5, by 1.5 s the button has turned about 180 degrees, and by 2.05 s the
            // painter scene is active.
            Assert.Equal(new Vector2(1, 0.1f), panel.pivot);
            Assert.Contains("17", Host.Played);
            Run(1.05f);
            Assert.Equal(1.5f, panel.localScale.x, 3);
            Run(0.45f);
            Assert.InRange(Find("Panel/FaceSelect/btn_face4").transform.eulerAngles.z, 170, 190);
            Run(0.55f);
            Assert.Equal("NewFaceFilterScene", SceneManager.GetActiveScene().name);

            // Mask 2's parts, each canvas sized from its mask.
            Run(0.1f);
            Assert.Equal("ear_2_1", Get<SpriteRenderer>(P + "EarFrame").sprite.name);
            Assert.Equal(256, Get<RenderTexturePainter>(P + "NoseFrame/Mask/Canvas").canvasWidth);
            Assert.Equal(new Rect(-2.56f, -2.56f, 5.12f, 5.12f), Get<SpriteMask>(P + "FaceFrame/Mask").maskSize);

            // A colour, and a drag from the face's middle out past its mask.
            Pick("color", 1);
            // The stroke runs along y = 0 to x = 1.9. Face pixel 300 gets colour 1, while pixel
            // 420 lies outside the mask and stays clear, and the same stroke also reaches the nose
            // canvas.
            MouseDrag(0, 0, 1.9f, 0);
            Assert.Equal(new Color32(254, 133, 190, 255), Paint("FaceFrame", 300, 256));
            Assert.Equal(0, Paint("FaceFrame", 420, 256).a);
            Assert.Equal(new Color32(254, 133, 190, 255), Paint("NoseFrame", 150, 148));
            int painted = Painted();

            // A pattern stamps every part at the tap, with the part's mask material.
            Pick("pattern", 1);
            // One tap stamps pattern 1 on every part: ear and nose get the same sprite, and the
            // face stamp sits at the tap point at z = -1 with mask 2's face material.
            Tap(0.5f, 0.5f);
            Assert.Equal(new[] { "Painting_2_1" }, Added("EarFrame", "Painting").Concat(Added("NoseFrame", "Painting")).Distinct());
            var stamp = Find(P + "FaceFrame/Mask/Painting");
            Assert.Equal(new Vector3(0.5f, 0.5f, -1), stamp.transform.position);
            Assert.Equal("FaceMaskMat_2", stamp.GetComponent<SpriteRenderer>().material.name);
            Assert.Equal(painted, Painted());                    // the other tools paint nothing

            // A photo from the album replaces the photo.
            File.WriteAllBytes(GameData.instance.getPhotoSaveDir() + "1.jpg", new Texture2D(40, 30).EncodeToJPG());
            Click(U + "/btn_album"); Run(0.2f);
            Click(A + "/PhotoBox1"); Run(0.6f);
            Assert.Equal(40, Get<SpriteRenderer>("NewFace/Photo").sprite.texture.width);
            Assert.False(Find(A).activeSelf);

            // A nose and a sticker; the nose is dragged, then spread with two fingers.
            Pick("nose", 1);
            Pick("sticker", 1);
            Assert.Equal(new[] { "Stickers_3_2_1" }, Added("EarFrame", "Stickers"));
            GameObject nose = Find(P + "NoseFrame/Nose");
            Assert.Equal("nose1_0", nose.GetComponent<SpriteRenderer>().sprite.name);
            // With the nose selected, a drag from the origin moves it 0.5 units, to x = 0.5.
            MouseDrag(0, 0, 0.5f, 0);
            Assert.Equal(0.5f, nose.transform.position.x, 3);
            Vector2 c = Camera.main.WorldToScreenPoint(nose.transform.position);
            // Two touches begin 20 pixels either side of the nose, hold, then spread to 120 pixels
            // each side, one frame per step. The distance between them grows from 40 to 240
            // pixels, and the nose's scale ends at 1.2.
            foreach (var (d, ph) in new[] { (20, TouchPhase.Began), (20, TouchPhase.Moved), (120, TouchPhase.Moved) })
            {
                Input.SetTouches(new Touch { position = c - Vector2.right * d, phase = ph }, new Touch { position = c + Vector2.right * d, phase = ph });
                Host.Frame();
            }
            Input.SetTouches();
            Assert.Equal(1.2f, nose.transform.localScale.x, 3);
            MouseDrag(0, 3, 0.5f, 3.5f);   // the sticker
            Assert.Equal(painted, Painted());
            // Colour 3 along y = -1 does add pixels, so the canvases still take paint after the
            // other tools.
            Pick("color", 3);
            MouseDrag(-1, -1, 1, -1);
            Assert.True(Painted() > painted);

            // Saved for mask 2, parts at their frames' sizes; the camera wears it.
            Click(U + "/btn_save");
            Run(0.5f);
            // Saving stores exactly one face, for mask 2, and opens the camera scene.
            NewFacePath face = GameData.instance.listAllNewFace().Single();
            Assert.Equal(2, face.typeIndex);
            // Saved image heights are 512 for face and ear, 256 for nose and eye, and 128 for the
            // icon.
            Assert.Equal(new[] { 512, 512, 256, 256, 128 }, new[] { face.face, face.ear, face.nose, face.eye, face.faceIcon }.Select(f => ReadImage(f).height));
            Assert.Equal("DIYEffectScene", SceneManager.GetActiveScene().name);
            // After 1 s, the camera scene uses the saved parts: a head pivot of (256, 92), a nose
            // sprite 256 wide and a blush texture 512 high.
            Run(1);
            Assert.Equal(new Vector2(256, 92), Get<SpriteRenderer>("Head").sprite.pivot);
            Assert.Equal(256, Get<SpriteRenderer>("NoseSprite").sprite.texture.width);
            Assert.Equal(512, Get<MeshRenderer>("Quad/blush").material.mainTexture.height);
            Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
        }

        [Fact]
        public void ItemsFollowTheirIndexAndRightsAndBackButtonsSaveNothing()
        {
            Make("FaceSelect", typeof(FaceSelectUI)).GetComponent<FaceSelectUI>().OnBackBtn();
            Run(0.1f);
            Assert.Equal("DIYEffectScene", SceneManager.GetActiveScene().name);
            // Mask 1 here has no ear frame.
            string assets = Path.Combine(Data, "Assets");
            // Copies the whole asset folder into Data/Assets and points the host at the copy, so
            // deleting ear_1_1.png below leaves the shared folder untouched.
            foreach (string f in Directory.GetFiles(Host.AssetsFolder, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(assets, Path.GetRelativePath(Host.AssetsFolder, f));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            Host.AssetsFolder = assets;
            File.Delete(Path.Combine(assets, "Resources/NewFaceFilter/mask/ear_1_1.png"));
            // Opens the painter at once for index 0, the mask whose ear image was just deleted.
            UIManager.OpenNewFaceFilterScene(0, true);
            Run(0.2f);
            // The colour tool alone keeps pattern 3 for the next stamp.
            Pick("pattern", 3); Tool("color"); Tool("pattern");
            Tap(0, 0);
            Assert.Equal(new[] { "Painting_2_3" }, Added("FaceFrame", "Painting"));
            // Every second item is locked: pattern 2 stamps nothing, nose 2 adds none.
            Pick("pattern", 2);
            Tap(0, 0);
            // Item 2 carries a "[LOCK]" child, and the tap adds no second stamp.
            Assert.NotNull(Find(Bar + "/2").transform.Find("[LOCK]"));
            Assert.Single(Added("FaceFrame", "Painting"));
            // Nose 9 gives nose1_8; picking the locked nose 2 afterwards leaves it as the only
            // nose.
            Pick("nose", 9); Pick("nose", 2);
            Assert.Equal(new[] { "nose1_8" }, Added("NoseFrame", "Nose"));
            // With no ear frame, a sticker goes on the mask's frame.
            Pick("sticker", 1);
            Assert.Equal("Stickers_3_2_1", Get<SpriteRenderer>("NewFace/Frame1/Stickers").sprite.name);
            // Back returns to the camera scene without saving, so no face is listed.
            Click(U + "/btn_back");
            Run(0.2f);
            Assert.Equal("DIYEffectScene", SceneManager.GetActiveScene().name);
            Assert.Empty(GameData.instance.listAllNewFace());
        }
    }
}
