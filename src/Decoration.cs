/*
 * Runs the decoration screen: it fits the captured photo to the screen, plays a captured clip by
 * swapping in numbered JPG frames, and adds frames, stickers or pin text when an item is picked.
 * adaptPhotoSize, called first from Start, connects the picker and album callbacks to onClickItem
 * and selectedPhotoHandle. onClickItem routes by item type to showPhotoFrame, addDecoration or
 * photoDecoration. Update starts playVideo every frame, and playVideo advances a shared frame
 * index by elapsed time while isCapturedVideo holds; picking an album photo clears that flag and
 * stops the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Decoration : MonoBehaviour {
	private string[] frameTextureNames = new string[] {
		"Filter_2_0", "Filter_2_1", "Filter_2_2", "Filter_2_3", "Filter_2_4", "Filter_2_5", 
		"Filter_2_6", "Filter_2_7", "Filter_2_8", "Filter_2_9" 
	};

	private string[] particleTextureNames = new string[] {
		"Stickers_2_1", "Stickers_2_2", "Stickers_2_3", "Stickers_2_4", "Stickers_2_5", 
		"Stickers_2_6", "Stickers_2_7", "Stickers_2_8", "Stickers_2_9"
	};

	private string[] pinTextTextureNames = new string[] {
		"Dialogbox_2_1", "Dialogbox_2_2", "Dialogbox_2_3", "Dialogbox_2_4", "Dialogbox_2_5", 
		"Dialogbox_2_6", "Dialogbox_2_7", "Dialogbox_2_8", "Dialogbox_2_9"
	};

	private string[] picTextureNames = new string[]{"1","2","3","4","5","6","7","8","9","10","11","12"};
	private string[] textTextureNames = new string[]{"1","2","3","4","5","6","7","8","9","10","11","12"};
	
	public GameObject photo;
	public GameObject frame;
	public PhotoDecoration photoDecoration;
	public SpriteMask spriteMask;
	public GameObject canvas;
	public GameObject lb;
	public GameObject rt;
	private TransformGuid guid;

	private bool addedDecoration = false;

	public GameObject doodleObj;

	private int currentFrame = 0;
	private float timeAdd =0.0f;

	private Texture2D lastTexture;

	private float oriScale = 1.0f;
	public static bool showCrosspromoAds = false;

	private int frameCount;
	private int fps;
	private string dir = string.Empty;
	
	private void Start() {
		Input.multiTouchEnabled = true;
		adaptPhotoSize ();
		oriScale = transform.localScale.x;
		
		if (!IapManager.instance.CheckADRights()) {
		}
		
		// The static flag shows one ad and is then cleared, so it must be set again before another
		// ad shows.
		if(showCrosspromoAds) {
			PluginManager.Instance.adsPlugin.ShowAd((int)AdType.AdTypeMobiCoreAds);
			showCrosspromoAds = false;
		}

		guid = canvas.GetComponent<TransformGuid>();

		DragAndScale.usefull = true;

		dir = GameData.instance.getVideoSaveDir();
		// Every JPG in the save directory counts as a frame. With 50 files fps is 10, so the clip
		// loops in about five seconds. With fewer than five files fps is 0, 1.0f/fps becomes
		// infinity, and the frame never advances.
		frameCount = System.IO.Directory.GetFiles(dir, "*.jpg").Length;
		fps = frameCount/5;
	}

	private void Update() {
		// The scale guide appears once a sticker exists. The first touch or click hides it and
		// stores 1, and that stored value keeps it from showing again in any later session.
		if (addedDecoration && PlayerPrefs.GetInt("ParticleGuided") != 1) {
			if (guid.getActive()) {
				if (Input.touchCount > 0 || Input.GetMouseButtonDown(0)) {
					guid.setActive(false, GuidType.kNone);
					PlayerPrefs.SetInt("ParticleGuided", 1);
				}
			} else {
				guid.setActive(true, GuidType.kScale);
			}
		}
		StartCoroutine(playVideo());
	}
	
	private IEnumerator playVideo() {
		yield return new WaitForSeconds (0.0f);
		if (GameData.instance.isCapturedVideo) {
			timeAdd += Time.deltaTime;
            // timeAdd is reset to zero rather than reduced by the interval, so any time past the
            // interval is dropped. The index wraps to 0 at frameCount.
            if (timeAdd >= 1.0f/fps) {
                timeAdd = 0.0f;

                currentFrame++;

                if(currentFrame >= frameCount){
                    currentFrame = 0;
                }
            }
			
			Resources.UnloadUnusedAssets();
			
			// The directory string is joined straight to the number with no separator. Frames are
			// read as 0.jpg upward, so the files must be numbered from 0 to frameCount-1.
			string imgPath = "file://" + dir+currentFrame+".jpg";
			using(WWW www = new WWW(imgPath)){
				yield return www;
				if(www.error != null){
					Debug.Log("playVideo error: "+www.error);
				}else if(www.isDone){
					Texture2D frameTexture   = www.texture;
					Rect rect = new Rect(0,0,frameTexture.width,frameTexture.height);
					Sprite frameSprite = Sprite.Create(frameTexture,rect,new Vector2(0.5f,0.5f));

					photo.GetComponent<SpriteRenderer>().sprite = frameSprite;
					
					if(lastTexture != null){
					}
					lastTexture = frameTexture;
				}
			}
		}
	}

	private IEnumerator showPhotoFrame(string path) {
		// On an error it logs and stops, and the frame keeps its previous sprite.
		using(WWW www = new WWW(path)){
			yield return www;
			if(www.error != null){
				Debug.Log("showPhotoFrame error: "+www.error);
				yield break;
			}
			Texture2D frameTexture = www.texture;
			Sprite lFrameSprite = Sprite.Create(frameTexture,
			                                    new Rect(0, 0, frameTexture.width, frameTexture.height),
			                                    new Vector2(0.5f, 0.5f));
			frame.GetComponent<SpriteRenderer>().sprite = lFrameSprite;
		}
		yield return 0;
	}

	private void onClickItem(Transform itemTransform, ItemType itemType, int itemIndex) {
        Debug.Log("Decoration.onClickItem: " + itemIndex + ", itemType:" + itemType);
		switch (itemType) {
		case ItemType.eDecorationPhotoFrame: {
			DragAndScale.usefull = false;
			// The index is shifted by one, so item 0 loads Filter_2_1 and item 8 loads Filter_2_9.
			// Filter_2_0 is never chosen here.
			string photoFramePath = GameData.instance.StreamingAssetsPath () + "/Decoration2/Filter/" + frameTextureNames[itemIndex + 1] + ".png";
			// It is started by name and can be cancelled by StopAllCoroutines in
			// selectedPhotoHandle.
			StartCoroutine("showPhotoFrame", photoFramePath);
			break;
		}
		case ItemType.eDecorationParticle: {
			DragAndScale.usefull = true;

			addedDecoration = true;
			string imgPath = "Decoration";
			GameObject addedPic = addDecoration("Sticker", imgPath, particleTextureNames[itemIndex]);
			// A z of -2 puts the sticker in front of the -1 that addDecoration gives it.
			addedPic.transform.position = new Vector3 (addedPic.transform.position.x, addedPic.transform.position.y, -2.0f);
			addedPic.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			break;
		}
		case ItemType.eDecorationPaper: {
			DragAndScale.usefull = false;
			string imgPath = "Decoration/Picture";
			break;
		}
		case ItemType.eDecorationText: {
			DragAndScale.usefull = false;
			string imgPath = "Decoration";
			photoDecoration.addPinText("PinText", imgPath, pinTextTextureNames[itemIndex]);
			break;
		}
		default:
			break;
		}
	}

	private GameObject addDecoration(string decoName, string decoImagePath, string decoImageName) {
		GameObject decoObj = new GameObject ();
		decoObj.name = decoName;
		decoObj.transform.parent = transform;
		decoObj.transform.position = new Vector3(transform.position.x, transform.position.y, -1.0f);

		SpriteRenderer spriteRenderer = decoObj.AddComponent<SpriteRenderer>();
		Debug.Log ("decoImagePath: " + decoImagePath);
		// Every sprite under the Resources path is loaded and matched by name. If no name matches,
		// the renderer is left with a null sprite.
		Sprite[] sprites = Resources.LoadAll<Sprite>(decoImagePath);
		Sprite decoSprite = null;
		for (int i = 0; i < sprites.Length; i++) {
			if (sprites[i].name == decoImageName) {
				decoSprite = sprites[i];
				break;
			}
		}
		spriteRenderer.sprite = decoSprite;

		DragAndScale dragAndScaleScript = decoObj.AddComponent<DragAndScale>();
		dragAndScaleScript.scaleSensitivity = 100;
		dragAndScaleScript.dragSensitivity = 30;
		dragAndScaleScript.scaleUnit = 0.1f;

		// The collider is added after the sprite is set, so Unity sizes the BoxCollider2D to that
		// sprite's bounds.
		decoObj.AddComponent<BoxCollider2D>();

		return decoObj;
	}

	private void selectedPhotoHandle(Sprite selectedPhoto) {
		Sprite photoSprite = Sprite.Create(selectedPhoto.texture,
		                           new Rect(0, 0, selectedPhoto.texture.width, selectedPhoto.texture.height),
		                           new Vector2(0.5f, 0.5f));
		
		photo.GetComponent<SpriteRenderer> ().sprite = photoSprite;
		// Scale, rotation and position are reset so that a photo moved for the last image starts
		// centred and unscaled.
		photo.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		
		Quaternion quaternion = new Quaternion();
		quaternion.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		photo.transform.localRotation = quaternion;
		
		photo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		// The picked photo replaces a clip too: its frames stop coming.
		GameData.instance.isCapturedVideo = false;
		// This also cancels a frame image that showPhotoFrame is still loading.
		StopAllCoroutines();
	}

    public void adaptPhotoSize()
    {
        // The callbacks are connected before the null check below, so item and album picks still
        // work when no photo was captured.
        photoDecoration.onClickItem = onClickItem;
        PhotoAlbumUI.selectedPhotoHandle = selectedPhotoHandle;
        Texture2D tex = GameData.instance.capturedTexture;
        // Home's photo button and the DIY popup open decoration with no photo: nothing to fit.
        if (tex == null) return;

        if (tex != null)
        {
            Rect rect = new Rect(0, 0, tex.width, tex.height);
            Sprite sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
            photo.GetComponent<SpriteRenderer>().sprite = sprite;
        }    

        float horRate = Screen.width * 1.0f / tex.width;
        float verRate = Screen.height * 1.0f / tex.height;
        float rate = horRate < verRate ? horRate : verRate;
        // Sprite.Create defaults to 100 pixels per unit, and the screen is 2*orthographicSize
        // units tall. So rate turns the pixel fit into world scale. For example, a 1080x1920
        // screen, a 720x1280 texture and size 5 give 1.5*5*2*100/1920 = 0.78125.
        rate *= Camera.main.orthographicSize * 2.0f * 100.0f / Screen.height;
        Debug.Log ("rate: " + rate);
        
        photo.transform.localScale = new Vector3(rate, rate, 1.0f);
    }    
}
