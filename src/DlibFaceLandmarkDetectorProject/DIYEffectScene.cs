/*
 * Overlays either built-in textures from Resources or parts of a face the user saved earlier onto
 * the camera scene that this class extends. Start wires the photo view's item, flip and flash
 * callbacks and subscribes to ad events. It then picks a mode: if saved faces exist, custom mode
 * starts coroutines that load the first saved face's images from disk; otherwise built-in mode
 * selects the first texture of every part. OnClickItem rewrites faceFilterType and the per-part
 * indices, and the texture and sprite overrides read those same fields to hand the base scene an
 * image for each part.
 */
using Plugin_Ext;
using DlibFaceLandmarkDetector;
using OpenCVForUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DlibFaceLandmarkDetectorProject
{
    /// <summary>
    /// Face filter with DIY Example
    /// An example of displaying texture superimposed on the human face.
    /// </summary>
    public class DIYEffectScene : WebCamTextureToMatScene
    {

        /// <summary>
        /// Static, so its value outlives a single scene instance; the code here only ever sets it
        /// to false.
        /// </summary>
        public static bool showCrosspromoAds = false;
        /// <summary>
        /// Must carry a TakingPhotoOfDiy component, which Start, askforFace and faceDetected each
        /// fetch with GetComponent.
        /// </summary>
        public GameObject photoTakingOfDIYView;
        /// <summary>
        /// The type of face filter.
        /// </summary>
        protected FaceFilterType faceFilterType;

        // Use this for initialization
        void Start()
        {
            base.Start();
            TakingPhotoOfDiy photoTaking = photoTakingOfDIYView.GetComponent<TakingPhotoOfDiy>();
            photoTaking.onClickItem = OnClickItem;
            photoTaking.onFlipCamera = OnFlipCamera;
            photoTaking.onCameraFlash = OnCameraFlash;
            if (!IapManager.instance.CheckADRights())
            {
            }
            if (!IapManager.instance.CheckADRights())
            {
                // For users without ad rights from IapManager, the ad is shown one second later
                // through ScheduleManager rather than immediately.
                ScheduleManager.Schedule(() =>
                {
                    PluginManager.Instance.adsPlugin.ShowAd((int)AdType.AdTypeMobiCoreAds);
                }, 1f);
                showCrosspromoAds = false;
            }
            // These subscriptions are removed in OnDestroy, so the plugin's events stop calling
            // into a destroyed scene.
            PluginManager.Instance.OnAdsRemoveHandler += OnCloseVedio;
            PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
            List<NewFacePath> list = GameData.instance.listAllNewFace();
            if (list.Count > 0)
            {
                // Index 0 selects the first saved face, because every loader reads the saved-face
                // list at eyeShadowTextureIndex.
                faceFilterType = FaceFilterType.eCustom;
                headTextureIndex = 0;
                lipsTextureIndex = 0;
                blushTextureIndex = 0;
                noseTextureIndex = 0;
                eyeShadowTextureIndex = 0;
                StartCoroutine(loadNewFaceFilter());
                StartCoroutine(loadNewFaceEyeFilter());
                StartCoroutine(loadNewFaceEarFilter());
                StartCoroutine(loadNewFaceNoseFilter());
            }
            else
            {
                // Built-in getters load names[index - 1], so index 1 picks the first name in each
                // array and 0 means no texture.
                faceFilterType = FaceFilterType.eBuildIn;
                headTextureIndex = 1;
                lipsTextureIndex = 1;
                blushTextureIndex = 1;
                noseTextureIndex = 1;
                eyeShadowTextureIndex = 1;
            }
        }

        public void OnCloseVedio(AdType adType)
        {
            if (adType == AdType.AdTypeRewardedAds)
            {
                // Resumes the camera once a rewarded ad closes; OnAdsShow pauses it while such an
                // ad plays.
                webCamTextureToMatHelper.Play();
            }
        }
        public void OnAdsShow(AdType adType)
        {
            if (adType == AdType.AdTypeRewardedAds)
            {
                webCamTextureToMatHelper.Pause();
            }
        }
        void OnDestroy()
        {
            PluginManager.Instance.OnAdsRemoveHandler -= OnCloseVedio;
            PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
        }
        public void OnFlipCamera(bool frontFace)
        {
            // Restarts the helper at its current requested size, switching between the front and
            // back camera.
            webCamTextureToMatHelper.Init(null, webCamTextureToMatHelper.requestWidth, webCamTextureToMatHelper.requestHeight, frontFace);
        }

        public void OnCameraFlash(bool open)
        {
            Plugin_Ext.PluginManager.Instance.sharePlugin.OpenCameraFlash(open);
        }


        //
        // modify All textures with name : "XXX"
        // texture is stored in Resource
        //
        private void OnClickItem(Transform clickedTransform, ItemType diyType, int index)
        {
            Debug.Log("clicked: " + index + " of type:" + diyType);

            //
            // reset all index and type to normal face
            //
            if (faceFilterType == FaceFilterType.eCustom)
            {
                // The reset happens only when leaving custom mode, so a single built-in part
                // picked afterwards appears alone. In built-in mode, the other parts keep their
                // earlier choice.
                headTextureIndex = 0;
                lipsTextureIndex = 0;
                blushTextureIndex = 0;
                noseTextureIndex = 0;
                eyeShadowTextureIndex = 0;
            }

            //
            // apply current index and type change
            //
            switch (diyType)
            {
                case ItemType.eDiyFaceFilter:
                    List<NewFacePath> list = GameData.instance.listAllNewFace();
                    // The clicked transform's name encodes the choice. 0 means no filter. 1 to
                    // list.Count pick a saved face. Larger values pick built-in sets after the
                    // saved faces.
                    if (int.Parse(clickedTransform.name) == 0)
                    {
                        faceFilterType = FaceFilterType.eBuildIn;
                        headTextureIndex = int.Parse(clickedTransform.name);
                        lipsTextureIndex = int.Parse(clickedTransform.name);
                        blushTextureIndex = int.Parse(clickedTransform.name);
                        noseTextureIndex = int.Parse(clickedTransform.name);
                        // With two saved faces this gives 0 - 2 = -2; getEyeShadowTexture's > 0
                        // check treats that, like the other zero indices, as no texture.
                        eyeShadowTextureIndex = int.Parse(clickedTransform.name) - list.Count;
                    }
                    else if (int.Parse(clickedTransform.name) > list.Count)
                    {
                        faceFilterType = FaceFilterType.eBuildIn;
                        // Example with two saved faces: a name of "3" gives index 1, which loads
                        // the first built-in name of each part.
                        headTextureIndex = int.Parse(clickedTransform.name) - list.Count;
                        lipsTextureIndex = int.Parse(clickedTransform.name) - list.Count;
                        blushTextureIndex = int.Parse(clickedTransform.name) - list.Count;
                        noseTextureIndex = int.Parse(clickedTransform.name) - list.Count;
                        eyeShadowTextureIndex = int.Parse(clickedTransform.name) - list.Count;
                    }
                    else
                    {
                        faceFilterType = FaceFilterType.eCustom;
                        // Example: a name of "2" gives index 1, so the loaders read the second
                        // saved face, list[1].
                        headTextureIndex = int.Parse(clickedTransform.name) - 1;
                        lipsTextureIndex = int.Parse(clickedTransform.name) - 1;
                        blushTextureIndex = int.Parse(clickedTransform.name) - 1;
                        noseTextureIndex = int.Parse(clickedTransform.name) - 1;
                        eyeShadowTextureIndex = int.Parse(clickedTransform.name) - 1;
                        // All four loaders run at once, and each reads the same list entry. Parts
                        // appear as each file finishes loading.
                        StartCoroutine(loadNewFaceFilter());
                        StartCoroutine(loadNewFaceEyeFilter());
                        StartCoroutine(loadNewFaceEarFilter());
                        StartCoroutine(loadNewFaceNoseFilter());
                    }
                    break;
                // The single-part cases use the index argument instead of the transform name, and
                // each switches to built-in mode.
                case ItemType.eDiyBlusher:
                    faceFilterType = FaceFilterType.eBuildIn;
                    blushTextureIndex = index;
                    break;
                case ItemType.eDiyEyeShadow:
                    faceFilterType = FaceFilterType.eBuildIn;
                    eyeShadowTextureIndex = index;
                    break;
                case ItemType.eDiyHeadWear:
                    faceFilterType = FaceFilterType.eBuildIn;
                    headTextureIndex = index;
                    break;
                case ItemType.eDiyRouge:
                    faceFilterType = FaceFilterType.eBuildIn;
                    lipsTextureIndex = index;
                    break;
                case ItemType.eDiyNose:
                    faceFilterType = FaceFilterType.eBuildIn;
                    noseTextureIndex = index;
                    break;
            }
        }

        /// <summary>
        /// Gets the eye shadow texture.
        /// </summary>
        /// <returns>The eye shadow texture.</returns>
        protected override Texture getEyeShadowTexture()
        {
            // Built-in mode loads eyeShadowTextureNames[index - 1] when the index is positive.
            // Custom mode returns the texture loaded from disk, which stays null until its loader
            // finishes.
            switch (faceFilterType)
            {
                case FaceFilterType.eBuildIn:
                    Texture tex = null;
                    if(eyeShadowTextureIndex > 0)
                    {
                        tex = Resources.Load("mask/BuildIn2/" + eyeShadowTextureNames[eyeShadowTextureIndex - 1]) as Texture;
                    }
                    return tex;
                case FaceFilterType.eCustom:
                    return eyeShadowTexture;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Gets the blush texture.
        /// </summary>
        /// <returns>The blush texture.</returns>
        protected override Texture getBlushTexture()
        {
            // Same scheme as the eye shadow. In custom mode, the saved face image that
            // loadNewFaceFilter stores in blushTexture is returned here.
            switch (faceFilterType)
            {
                case FaceFilterType.eBuildIn:
                    Texture tex = null;
                    if (blushTextureIndex > 0)
                    {
                        tex = Resources.Load("mask/BuildIn2/" + blushTextureNames[blushTextureIndex - 1]) as Texture;
                    }
                    return tex;
                case FaceFilterType.eCustom:
                    return blushTexture;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Gets the lips texture.
        /// </summary>
        /// <returns>The lips texture.</returns>
        protected override Texture getLipsTexture()
        {
            // Lips only come from built-in resources: a user's face has none.
            Texture tex = null;
            if (faceFilterType == FaceFilterType.eBuildIn && lipsTextureIndex > 0)
            {
                tex = Resources.Load("mask/BuildIn2/" + lipsTextureNames[lipsTextureIndex - 1]) as Texture;
            }
            return tex;
        }

        /// <summary>
        /// Gets the head texture.
        /// </summary>
        /// <returns>The head texture.</returns>
        protected override Texture2D getHeadTexture()
        {
            // This getter does not read faceFilterType; it depends only on headTextureIndex.
            Texture2D tex = null;
            if (headTextureIndex > 0)
            {
                string path = "mask/BuildIn2/" + headTextureNames[headTextureIndex - 1];
                tex = Resources.Load(path) as Texture2D;
            }
            return tex;
        }
        /// <summary>
        /// Gets the head sprite.
        /// </summary>
        /// <returns>The head sprite.</returns>
        protected override Sprite getHeadSprite()
        {
            // Built-in mode uses the headSprites cache or builds a sprite from Resources. Custom
            // mode returns the ear sprite made by loadNewFaceEarFilter.
            switch (faceFilterType)
            {
                case FaceFilterType.eBuildIn:
                    Sprite sp = null;
                    if (headTextureIndex > 0)
                    {
                        // headSprites is keyed by texture name, so a hit skips both loading and
                        // sprite creation.
                        if(headSprites.TryGetValue(headTextureNames[headTextureIndex - 1],out sp))
                        {
                            Debug.Log("head Sprite: " + sp);
                        }
                        else
                        {
                            string path = "mask/BuildIn2/" + headTextureNames[headTextureIndex - 1];
                            Texture2D tex = Resources.Load(path) as Texture2D;
                            Vector2 pivotPosInImage = new Vector2(258, 372);
                            // The pivot pixel (258, 372) is measured from the top-left, so y is
                            // flipped. For a 512x512 texture, this gives about (0.504, 1 - 0.727 =
                            // 0.273).
                            Vector2 pivot = new Vector2(pivotPosInImage.x / tex.width, 1 - pivotPosInImage.y / tex.height);
                            sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), pivot);
                        }
                    }
                    else
                    {
                        string path = "mask/BuildIn2/blank";
                        Texture2D tex = Resources.Load(path) as Texture2D;
                        // Index 0 still returns a sprite, a 1x1 region of the blank texture with
                        // its pivot at the corner.
                        sp = Sprite.Create(tex, new Rect(0f, 0f, 1f, 1f), new Vector2(0f, 0f));
                    }
                    return sp;
                case FaceFilterType.eCustom:
                    return headSprite;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Gets the nose sprite.
        /// </summary>
        /// <returns>The nose sprite.</returns>
        protected override Sprite getNoseSprite()
        {
            switch (faceFilterType)
            {
                case FaceFilterType.eBuildIn:
                    // Built-in mode always uses Nose1-1 with a centered pivot, whatever
                    // noseTextureIndex holds.
                    string path = "mask/BuildIn2/Nose1-1";
                    Texture2D tex = Resources.Load(path) as Texture2D;
                    return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f,0.5f));
                case FaceFilterType.eCustom:
                    return noseSprite;
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// These fields are filled only by the disk loaders below. They stay null until a load
        /// finishes, and keep their old value when a file is missing.
        /// </summary>
        private Sprite headSprite;
        private Sprite noseSprite;
        private Texture noseTexture;
        protected Texture eyeShadowTexture;
        private Texture blushTexture;

        /// <summary>
        /// Gets the nose texture (for base mat).
        /// </summary>
        /// <returns>The nose texture (for base mat).</returns>
        protected override Texture getNoseTexture()
        {
            switch (faceFilterType)
            {
                case FaceFilterType.eBuildIn:
                    Texture tex = null;
                    if (noseTextureIndex > 0)
                    {
                        tex = Resources.Load("mask/BuildIn2/" + noseTextureNames[noseTextureIndex - 1]) as Texture;
                    }
                    return tex;
                case FaceFilterType.eCustom:
                    return noseTexture;
                default:
                    break;
            }
            return null;
        }

        protected override void askforFace()
        {
            // Each prompt fires once per change of state. After a request, _askedFace stays true
            // until faceDetected clears it, so repeated calls do not urge the user again.
            if (!_askedFace)
            {
                photoTakingOfDIYView.GetComponent<TakingPhotoOfDiy>().UrgeUserFace();
            }
            _askedFace = true;
        }

        protected override void faceDetected()
        {
            // RecognisedFace is shown only after a prompt, or on the first detection, since the
            // flag starts true.
            if (_askedFace)
            {
                photoTakingOfDIYView.GetComponent<TakingPhotoOfDiy>().RecognisedFace();
            }
            _askedFace = false;
        }
        /// <summary>
        /// Starting true means no urge is shown until a face has been detected once.
        /// </summary>
        private bool _askedFace = true;

        IEnumerator loadNewFaceEyeFilter()
        {
            List<NewFacePath> list = GameData.instance.listAllNewFace();
            // This lookup runs before the first yield, so it uses the index value set just before
            // StartCoroutine was called.
            NewFacePath path = list[eyeShadowTextureIndex];
            if (File.Exists(path.eye))
            {
                WWW www = new WWW("file:///" + path.eye);
                yield return www;
                eyeShadowTexture = www.texture;
                www.Dispose();
                // Called after Dispose, so it can free assets that nothing references any longer.
                Resources.UnloadUnusedAssets();
            }
            yield return 0;
        }

        IEnumerator loadNewFaceFilter()
        {
            List<NewFacePath> list = GameData.instance.listAllNewFace();
            NewFacePath path = list[eyeShadowTextureIndex];
            if (File.Exists(path.face))
            {
                WWW www = new WWW("file:///" + path.face);
                yield return www;
                // The saved face image goes into blushTexture, which getBlushTexture returns in
                // custom mode.
                blushTexture = www.texture;
                www.Dispose();
                Resources.UnloadUnusedAssets();
            }
            yield return 0;
        }
        IEnumerator loadNewFaceEarFilter()
        {
            List<NewFacePath> list = GameData.instance.listAllNewFace();
            NewFacePath path = list[eyeShadowTextureIndex];
            if (File.Exists(path.ear))
            {
                WWW www = new WWW("file:///" + path.ear);
                yield return www;
                // The built-in ear mask for this typeIndex is loaded only for its width and
                // height, which scale the pivot.
                Texture2D oriTexture = Resources.Load<Texture2D>("NewFaceFilter/mask/ear_" + path.typeIndex + "_1");
                Vector2 pivotPosInImage = new Vector2(256, 420);
                if(path.typeIndex == 4)
                {
                    pivotPosInImage = new Vector2(258, 316);
                }
                // For a 512x512 mask, (256, 420) gives a pivot of (0.5, 1 - 0.820 = 0.180). Type 4
                // uses (258, 316) instead.
                Vector2 pivot = new Vector2(pivotPosInImage.x / oriTexture.width, 1 - pivotPosInImage.y / oriTexture.height);
                Texture2D headTexture = www.texture;
                www.Dispose();
                // The user's ear image becomes headSprite, while the pivot comes from the built-in
                // mask's proportions.
                headSprite = Sprite.Create(headTexture, new Rect(0f, 0f, headTexture.width, headTexture.height), pivot);
                Debug.Log("path.ear: " + path.ear + "path.typeIndex" + path.typeIndex);
                Resources.UnloadUnusedAssets();
            }
            yield return 0;
        }
        IEnumerator loadNewFaceNoseFilter()
        {
            List<NewFacePath> list = GameData.instance.listAllNewFace();
            NewFacePath path = list[eyeShadowTextureIndex];
            if (File.Exists(path.nose))
            {
                WWW www = new WWW("file:///" + path.nose);
                yield return www;
                Texture2D tex = www.texture;
                www.Dispose();
                Sprite sp = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                noseSprite = sp;
                // The nose image is kept both as a sprite for getNoseSprite and as a texture for
                // getNoseTexture.
                noseTexture = sp.texture;
                Resources.UnloadUnusedAssets();
            }
            yield return 0;
        }
    }
}
