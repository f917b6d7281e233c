/*
 * Sets up a face-filter scene in Unity and reacts to edits the user makes on it. Start hooks the
 * filter UI and photo album callbacks, then initFace loads the ear, nose, face and eye frame
 * sprites, mask textures and mask materials from Resources for the chosen face number. A part with
 * no frame sprite is detached and its field nulled, and Update and addSticker check those fields
 * later. onClickItem records the selected item type and index, and may add a nose or sticker
 * sprite or enable coloring. Update reads that state on each press to stamp pattern sprites into
 * every ear, nose and face mask still present.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Xml.Serialization;

public class NewFacePattern : MonoBehaviour
{
	/// <summary>
	/// Its sprite is replaced by selectedPhotoHandle, and its material is copied onto decorations
	/// made by the three-argument addDecoration.
	/// </summary>
	public GameObject photo;
	public GameObject frame;
	/// <summary>
	/// Start subscribes onClickItem to this UI's item clicks.
	/// </summary>
	public NewFaceFilterUI photoDecoration;
	/// <summary>
	/// Parent of sprites made by addDecorationNormal and the three-argument addDecoration. Its
	/// parent's local scale is copied onto every new decoration.
	/// </summary>
	public SpriteMask spriteMask;
	/// <summary>
	/// Its RectTransform and CanvasScaler are read each frame, and its TransformGuid is fetched in
	/// Start.
	/// </summary>
	public GameObject canvas;
	public GameObject lb;
	public GameObject rt;
	/// <summary>
	/// Hint shown after the first decoration until the user touches once. See Update.
	/// </summary>
	private TransformGuid guid;
	/// <summary>
	/// Set by adding a nose, sticker or pattern stamp. Until then Update leaves the hint alone.
	/// </summary>
	private bool addedDecoration = false;

	public GameObject coloringObj;
	/// <summary>
	/// Each of these three holds a Coloring component that eColor clicks drive. Only the face one
	/// is null-checked before use.
	/// </summary>
	public GameObject coloringEarObj;
	public GameObject coloringNoseObj;
	public GameObject coloringFaceObj;
	/// <summary>
	/// Last clicked item type and index, written by onClickItem and read by Update when a tap
	/// stamps a pattern.
	/// </summary>
	public FilterItemType itemType;
	public int itemIndex;

	private string[] frameTextureNames = new string[]{"allface_1", "allface_1", "allface_1", "allface_1", "allface_1"};

	/// <summary>
	/// Suffixes for pattern stamp sprites "Painting_2_&lt;name&gt;", looked up with itemIndex - 1.
	/// </summary>
	private string[] particleTextureNames = new string[]{
		"1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12"
	};

	/// <summary>
	/// Suffixes for sticker sprites "Stickers_3_2_&lt;name&gt;", looked up with itemIndex - 1.
	/// </summary>
	private string[] picTextureNames = new string[]{
		"1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" 
	};

	private string[] textTextureNames = new string[]{
		"1", "2", "3", "4", "5","6", "7","8", "9","10","11", "12" 
	};

	private string[] noseTextureNames = new string[]{
		"0", "1", "2", "3", "4","5","6", "7","8","9","10","11","12","13","14","15","16", "17" 
	};

	//New Face
	public GameObject frame1Obj;

	/// <summary>
	/// Set to frame1Obj in Start. It is the parent for stickers when there is no ear frame and the
	/// place where the "NoseFrame" child is looked up.
	/// </summary>
	public GameObject activeFrameObj;

	//Ear
	public GameObject earMaskObj;
	/// <summary>
	/// For each part, the canvas carries the RenderTexturePainter, the mask carries the SpriteMask,
	/// the background shows the "_2" mask sprite and the frame shows the "_1" outline. initFace
	/// nulls the frame field when its sprite is missing.
	/// </summary>
	public GameObject earCavasObj;
	public GameObject earBgObj;
	public GameObject earFrameObj;

	//Nose
	public GameObject noseMaskObj;
	public GameObject noseCavasObj;
	public GameObject noseBgObj;
	public GameObject noseFrameObj;

	//Face
	public GameObject faceMaskObj;
	public GameObject faceCavasObj;
	public GameObject faceBgObj;
	public GameObject faceFrameObj;

	//Eye
	public GameObject eyeMaskObj;
	public GameObject eyeCavasObj;
	public GameObject eyeBgObj;
	public GameObject eyeFrameObj;

	/// <summary>
	/// One-shot static flag: Start shows the ad once and clears it.
	/// </summary>
	public static bool showCrosspromoAds = false;

	/// <summary>
	/// Set from the canUse flag of the last ePattern click. Update ignores taps while it is false.
	/// </summary>
	private bool canUsePattern = false;

	/// <summary>
	/// Nose sprites draw at 110 and stickers at 10, so a nose stays above stickers.
	/// </summary>
	private const int noseSortingOrder = 110;
	private const int stickerSortingOrder = 10;
	/// <summary>
	/// X component of the local scale captured in Start.
	/// </summary>
	private float oriScale = 1.0f;

	// Use this for initialization
	void Start () {
		// Lets several simultaneous touches be reported.
		Input.multiTouchEnabled = true;
		photoDecoration.onClickItem += onClickItem;
		// Plain assignment, so it replaces any handler set before.
		PhotoAlbumUI.selectedPhotoHandle = selectedPhotoHandle;
		activeFrameObj = frame1Obj;
		oriScale = transform.localScale.x;

		if(!IapManager.instance.CheckADRights())
		{
		}

		if(showCrosspromoAds)
		{
			PluginManager.Instance.adsPlugin.ShowAd((int)AdType.AdTypeMobiCoreAds);
			showCrosspromoAds = false;
		}

		// guid must be set here, before any Update, because Update dereferences it once a
		// decoration exists.
		guid = canvas.GetComponent<TransformGuid>();
		DragAndScale.usefull = true;
		initFace();
	}

	/// <summary>
	/// Configures each face part for the current face number. A part's "_1" sprite is its frame,
	/// and the "_2" texture is used both as the painter's mask and as the background sprite. A
	/// matching material goes into the SpriteMask's first mask material slot.
	/// </summary>
	private void initFace()
	{
		string[] arrayNum = new string[5] {"1","2","3","4","5"};
		// currentNewFaceFilterIndex is 1-based and must be 1 to 5. 0 or 6 throws here and in the
		// offset lookups below. Index 2 gives faceNumber "2", so paths like "NewFaceFilter/mask/ear_2_1".
		string faceNumber = arrayNum[GameData.instance.currentNewFaceFilterIndex - 1];

		// Reused by ear, nose and face. Each block overwrites it before using it.
		Vector2 maskSize = Vector2.zero;

		// Per-face offsets, indexed like faceNumber. Only face 2 moves the nose, by 0.1 up.
		Vector3[] arrayNoseOffsets = new Vector3[]{
			new Vector3(0f,0f,0f),
			new Vector3(0f,0.1f,0f),
			new Vector3(0f,0f,0f),
			new Vector3(0f,0f,0f),
			new Vector3(0f,0f,0f)
		};

		// Face 2 moves the ear up 0.5 and face 4 moves it down 1.
		Vector3[] arrayEarOffsets = new Vector3[]{
			new Vector3(0f,0f,0f),
			new Vector3(0f,0.5f,0f),
			new Vector3(0f,0f,0f),
			new Vector3(0f,-1f,0f),
			new Vector3(0f,0f,0f)
		};

		Vector3 noseOffset = arrayNoseOffsets[GameData.instance.currentNewFaceFilterIndex - 1];
		Vector3 earOffset = arrayEarOffsets[GameData.instance.currentNewFaceFilterIndex - 1];	

		//Ear
		//==========
		string earFramePath = "NewFaceFilter/mask/ear_"+faceNumber+"_1";
		// Resources.Load returns null when the path has no sprite, which is how a face without an
		// ear is detected.
		earFrameObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(earFramePath);
		if(earFrameObj.GetComponent<SpriteRenderer>().sprite == null)
		{
			// With no ear frame for this face, the frame is detached and the field nulled. Update
			// checks for null to skip ear stamps, and addSticker puts stickers on the active frame.
			earFrameObj.transform.parent = null;
			earFrameObj = null;
			
		}
		else
		{
			string earMaskPath = "NewFaceFilter/mask/ear_"+faceNumber+"_2";
			earCavasObj.GetComponent<RenderTexturePainter>().maskTexture = Resources.Load<Texture>(earMaskPath) as Texture2D;
			earBgObj.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> (earMaskPath);

			string earMaterialPath = "NewFaceFilter/Materials/EarMaskMat_"+faceNumber;
			Material earMat = Resources.Load(earMaterialPath) as Material;
			earMaskObj.GetComponent<SpriteMask>().maskMaterials[0] = earMat;

			// Texture pixels divided by 100 give world units. A 512x256 texture gives 5.12x2.56,
			// so the mask rect runs from (-2.56,-1.28) and is centred on the mask.
			maskSize = new Vector2 (
				earBgObj.GetComponent<SpriteRenderer> ().sprite.texture.width/100.0f,
				earBgObj.GetComponent<SpriteRenderer> ().sprite.texture.height/100.0f
			);
			earMaskObj.GetComponent<SpriteMask> ().maskSize = new Rect (-maskSize.x/2.0f, -maskSize.y/2.0f, maskSize.x, maskSize.y);
			// The painter canvas is sized in pixels, matching the mask texture.
			earCavasObj.GetComponent<RenderTexturePainter>().canvasWidth = earBgObj.GetComponent<SpriteRenderer>().sprite.texture.width;
			earCavasObj.GetComponent<RenderTexturePainter>().canvasHeight = earBgObj.GetComponent<SpriteRenderer>().sprite.texture.height;
			// Added to the world position after the sprite is set, so the offset is relative to
			// where the frame was placed in the scene.
			earFrameObj.transform.position += earOffset;
		}

		//Nose
		//==========
		string noseFramePath = "NewFaceFilter/mask/nose_"+faceNumber+"_1";
		noseFrameObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(noseFramePath);
		if(noseFrameObj.GetComponent<SpriteRenderer>().sprite == null)
		{
			// Detached and nulled like the ear, but not destroyed.
			noseFrameObj.transform.parent = null;
			noseFrameObj = null;
		}
		else
		{
			string noseMaskPath = "NewFaceFilter/mask/nose_"+faceNumber+"_2";
			noseCavasObj.GetComponent<RenderTexturePainter>().maskTexture = Resources.Load<Texture>(noseMaskPath) as Texture2D;
			noseBgObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> (noseMaskPath);

			string noseMaterialPath = "NewFaceFilter/Materials/NoseMaskMat_"+faceNumber;
			Material noseMat = Resources.Load(noseMaterialPath) as Material;
			noseMaskObj.GetComponent<SpriteMask>().maskMaterials[0] = noseMat;

			maskSize = new Vector2 (
				noseBgObj.GetComponent<SpriteRenderer>().sprite.texture.width/100.0f,
				noseBgObj.GetComponent<SpriteRenderer>().sprite.texture.height/100.0f
			);
			noseMaskObj.GetComponent<SpriteMask> ().maskSize = new Rect(-maskSize.x/2.0f, -maskSize.y/2.0f, maskSize.x, maskSize.y);
			noseCavasObj.GetComponent<RenderTexturePainter>().canvasWidth = noseBgObj.GetComponent<SpriteRenderer>().sprite.texture.width;
			noseCavasObj.GetComponent<RenderTexturePainter>().canvasHeight = noseBgObj.GetComponent<SpriteRenderer>().sprite.texture.height;
			noseFrameObj.transform.position += noseOffset;
		}

		//Face
		//==========
		string faceFramePath = "NewFaceFilter/mask/face_"+faceNumber+"_1";
		faceFrameObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(faceFramePath);
		if(faceFrameObj.GetComponent<SpriteRenderer>().sprite == null)
		{
			faceFrameObj.transform.parent = null;
			// The face frame is destroyed outright, unlike the ear, nose and eye frames.
			DestroyImmediate(faceFrameObj);
			faceFrameObj = null;
		}
		else
		{
			string faceMaskPath = "NewFaceFilter/mask/face_"+faceNumber+"_2";
			faceCavasObj.GetComponent<RenderTexturePainter>().maskTexture = Resources.Load<Texture>(faceMaskPath) as Texture2D;
			faceBgObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> (faceMaskPath);

			string faceMaterialPath = "NewFaceFilter/Materials/FaceMaskMat_"+faceNumber;
			Material faceMat = Resources.Load(faceMaterialPath) as Material;

			// The face material is optional. Without it, the face SpriteMask keeps its existing
			// material and rect, and only the painter canvas is sized.
			if(faceMat != null)
			{
				faceMaskObj.GetComponent<SpriteMask>().maskMaterials[0] = faceMat;
				maskSize = new Vector2 (
					faceBgObj.GetComponent<SpriteRenderer>().sprite.texture.width/100.0f,
					faceBgObj.GetComponent<SpriteRenderer>().sprite.texture.height/100.0f
				);
				faceMaskObj.GetComponent<SpriteMask> ().maskSize = new Rect(-maskSize.x/2.0f, -maskSize.y/2.0f, maskSize.x, maskSize.y);
			}
			faceCavasObj.GetComponent<RenderTexturePainter>().canvasWidth = faceBgObj.GetComponent<SpriteRenderer>().sprite.texture.width;
			faceCavasObj.GetComponent<RenderTexturePainter>().canvasHeight = faceBgObj.GetComponent<SpriteRenderer>().sprite.texture.height;

		}

		//Eye
		//==========
		string eyeFramePath = "NewFaceFilter/mask/eye_"+faceNumber+"_1";
		eyeFrameObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(eyeFramePath);
		if(eyeFrameObj.GetComponent<SpriteRenderer>().sprite == null)
		{
			// Eye gets only a frame check. No mask, painter or material is set up for it.
			eyeFrameObj.transform.parent = null;
			eyeFrameObj = null;
		}
	}

	/// <summary>
	/// Returns true when the pointer is over a UI element. With touches present, any touch over UI
	/// counts. With no touches, even on touch hardware, it falls back to the mouse check. Without
	/// an EventSystem it returns false.
	/// </summary>
	private static bool CheckMouseOnUGUI()
	{
		if (EventSystem.current != null) {
			if (Input.touchSupported && Input.touchCount > 0) {
				for (int i = 0; i < Input.touchCount; i++) {
					if (EventSystem.current.IsPointerOverGameObject (Input.GetTouch(i).fingerId))
						return true; 
				}

				return false;
			} else {
				return EventSystem.current.IsPointerOverGameObject ();
			}
		}
		return false;
	}

	// Update is called once per frame
	void Update () {
		
		RectTransform rectTransform = canvas.GetComponent<RectTransform> ();
		var contentWidth = rectTransform.rect.width;
		CanvasScaler scaler = canvas.GetComponent<CanvasScaler> ();
		float referenceWidth = scaler.referenceResolution.x;
		float scale = oriScale * contentWidth / referenceWidth;
		// Scale hint flow: once something has been added and "ParticleGuided" is not 1, one frame
		// shows the hint. The next touch or click while it is showing hides it and stores 1, so it
		// never shows again.
		if (addedDecoration) {
			if (PlayerPrefs.GetInt ("ParticleGuided") != 1) {
				if (guid.getActive ()) {
					if (Input.touchCount > 0 || Input.GetMouseButtonDown (0)) {
						guid.setActive (false, GuidType.kNone);
						PlayerPrefs.SetInt ("ParticleGuided", 1);
					}
				} else {
					guid.setActive (true, GuidType.kScale);
				}
			}
		}
		// Runs only on the frame the button goes down, so holding does not stamp repeatedly.
		if (Input.GetMouseButtonDown (0)) {
			// Presses on UI are left to the UI and stamp nothing.
			if (CheckMouseOnUGUI ()) {
				return;
			}
			if(itemType == FilterItemType.ePattern)
			{
				// itemIndex is 1-based into particleTextureNames. 0 or less means no pattern is
				// selected, and above 12 throws. Index 1 loads "Painting_2_1".
				if(itemIndex <= 0)
					return;

				if(!canUsePattern)
					return;

				addedDecoration = true;
				AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_glimmer_choose", 1.0f, 0.0f);
				Vector3 touchPos = Vector3.zero;
				// The first touch wins over the mouse position when both exist.
				if(Input.touchCount > 0)
				{
					touchPos = Input.GetTouch(0).position;
				}
				else if(Input.GetMouseButtonDown(0))
				{
					touchPos = Input.mousePosition;
				}

				string decoImagePath = "NewFaceFilter/NewFace";

				GameObject decoration = null;
				Vector3 localPos = Vector3.zero;
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));

				// A stamp is made in each part whose frame survived initFace, so one tap can add
				// up to three sprites, one per mask. Passing false skips DragAndScale and the
				// collider, so stamps stay fixed.
				if(earFrameObj != null)
				{
					decoration = addDecoration (earMaskObj, "Painting", decoImagePath, "Painting_2_" + particleTextureNames [itemIndex - 1], false);
					// InverseTransformVector maps the tapped point into the mask's axes and scale
					// without subtracting the mask's position. Its x and y are then set as the
					// world position at z -1.
					localPos = earMaskObj.transform.InverseTransformVector (worldPos);
					decoration.transform.position = new Vector3(localPos.x, localPos.y, -1);
					decoration.transform.localScale = new Vector3(1f,1f,1f);
					// One above the painter's order, so the stamp draws over that part's painted
					// layer.
					decoration.GetComponent<SpriteRenderer> ().sortingOrder = earCavasObj.GetComponent<RenderTexturePainter>().sortingOrder + 1;
				}
				if(noseFrameObj != null)
				{
					decoration = addDecoration (noseMaskObj, "Painting", decoImagePath, "Painting_2_" + particleTextureNames [itemIndex - 1], false);
					localPos = noseMaskObj.transform.InverseTransformVector (worldPos);
					decoration.transform.position = new Vector3(localPos.x, localPos.y, -1);
					decoration.transform.localScale = new Vector3(1f,1f,1f);
					decoration.GetComponent<SpriteRenderer> ().sortingOrder = noseCavasObj.GetComponent<RenderTexturePainter>().sortingOrder + 1;
				}
				if(faceFrameObj != null)
				{
					decoration = addDecoration (faceMaskObj, "Painting", decoImagePath, "Painting_2_" + particleTextureNames [itemIndex - 1], false);
					localPos = faceMaskObj.transform.InverseTransformVector (worldPos);
					decoration.transform.position = new Vector3(localPos.x, localPos.y, -1);
					decoration.transform.localScale = new Vector3(1f,1f,1f);
					decoration.GetComponent<SpriteRenderer> ().sortingOrder = faceCavasObj.GetComponent<RenderTexturePainter>().sortingOrder + 1;
				}

			}
		}
	}

	/// <summary>
	/// Handles an item click from the filter UI. An index of -1 updates only the type and keeps the
	/// previous index, so Update may still use the old pattern.
	/// </summary>
	private void onClickItem (Transform itemTransform, FilterItemType itemType, int itemIndex, bool canUse) {

		if (itemIndex == -1) {
			this.itemType = itemType;
			return;
		}

		this.itemType = itemType;
		this.itemIndex = itemIndex;
		switch (itemType) {
		// Turns coloring on or off for each part and forwards the click. Drag and scale are
		// switched off so the strokes don't move decorations.
		case FilterItemType.eColor:
			{
				coloringEarObj.GetComponent<Coloring>().enable(canUse);
				coloringNoseObj.GetComponent<Coloring>().enable(canUse);

				if(coloringFaceObj != null)
				{
					coloringFaceObj.GetComponent<Coloring>().enable(canUse);
				}

				DragAndScale.usefull = false;
				coloringEarObj.GetComponent<Coloring>().onClickItem (transform, itemType, itemIndex);
				coloringNoseObj.GetComponent<Coloring>().onClickItem (transform, itemType, itemIndex);
				if(coloringFaceObj != null)
				{
					coloringFaceObj.GetComponent<Coloring>().onClickItem (transform, itemType, itemIndex);
				}
				break;
			}

		// Each allowed click adds another nose sprite, and earlier ones are not removed. The
		// sprite is made under spriteMask, then moved under the active frame's "NoseFrame" child.
		// If that child is missing, gameObject throws.
		case FilterItemType.eNose:
			{
				if(canUse)
				{
					DragAndScale.usefull = true;
					addedDecoration = true;
					string decoImagePath = "NewFaceFilter/NewFace";
					// noseTextureNames starts at "0": index 1 gives "nose1_0".
					GameObject decoration = addDecorationNormal("Nose", decoImagePath, "nose1_" + noseTextureNames [itemIndex - 1],true);
					GameObject noseFrame = activeFrameObj.transform.Find("NoseFrame").gameObject;
					decoration.transform.parent = noseFrame.transform;
					// Set after reparenting, so the nose lands at the world origin in front of the
					// photo.
					decoration.transform.position = new Vector3(0f, 0f, -1.0f);
					decoration.transform.localScale = new Vector3(1f,1f,1f);
					decoration.GetComponent<SpriteRenderer> ().sortingOrder = noseSortingOrder;
				}

				break;
			}
		// Only records permission. Stamping happens on the next tap in Update, and drag is off so
		// taps stamp rather than move things.
		case FilterItemType.ePattern:
			{
				canUsePattern = canUse;
				DragAndScale.usefull = false;
				break;
			}

		case FilterItemType.eSticker:
			{
				if(canUse)
				{
					DragAndScale.usefull = true;
					addedDecoration = true;
					string decoImagePath = "NewFaceFilter/NewFace";
					// Parented under the ear frame if it exists, otherwise under the active frame.
					// See addSticker.
					GameObject decoration = addSticker("Stickers", decoImagePath, "Stickers_3_2_" + picTextureNames [itemIndex - 1], true);
					decoration.transform.localPosition = new Vector3 (0f, 0f, -1.0f);
					decoration.transform.localScale = new Vector3 (1f, 1f, 1f);
					decoration.GetComponent<SpriteRenderer> ().sortingOrder = stickerSortingOrder;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Creates a named sprite object under the ear frame, or the active frame when there is no ear.
	/// It loads every sprite at the path and picks the first whose name matches exactly. If none
	/// matches, the renderer keeps a null sprite and shows nothing. It can optionally be dragged
	/// and scaled, and always gets a collider.
	/// </summary>
	private GameObject addSticker(string decoName, string decoImagePath, string decoImageName, bool canDragAndScale = true){
		GameObject decoObj = new GameObject();
		decoObj.name = decoName;
		decoObj.transform.parent = earFrameObj != null ? earFrameObj.transform : activeFrameObj.transform;
		// Starts at this object's x and y with z -1, in front of the photo plane.
		decoObj.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, -1);

		SpriteRenderer spriteRenderer = decoObj.AddComponent<SpriteRenderer> ();
		Sprite[] sprites = Resources.LoadAll<Sprite> (decoImagePath);
		Sprite selectedSprite = null;
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites [i].name == decoImageName) {
				selectedSprite = sprites [i];
				break;
			}
		}
		spriteRenderer.sprite = selectedSprite;
		// Copies the mask parent's scale, so decorations match the photo area's size.
		decoObj.transform.localScale = spriteMask.transform.parent.localScale; 

		Debug.Log ("canDragAndScale: " + canDragAndScale);
		if (canDragAndScale) {
			DragAndScale ds = decoObj.AddComponent<DragAndScale>();
			ds.scaleSensitivity = 100f;
			ds.dragSensitivity = 30f;
			ds.scaleUnit = 0.1f;
		}
		decoObj.AddComponent<BoxCollider2D>();
		return decoObj;
	}

	/// <summary>
	/// Same steps as addSticker, except the parent is always spriteMask.
	/// </summary>
	private GameObject addDecorationNormal(string decoName, string decoImagePath, string decoImageName, bool canDragAndScale = true){
		GameObject decoObj = new GameObject();
		decoObj.name = decoName;
		decoObj.transform.parent = spriteMask.transform;
		decoObj.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, -1);

		SpriteRenderer spriteRenderer = decoObj.AddComponent<SpriteRenderer> ();
		Sprite[] sprites = Resources.LoadAll<Sprite> (decoImagePath);
		Sprite selectedSprite = null;
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites [i].name == decoImageName) {
				selectedSprite = sprites [i];
				break;
			}
		}
		spriteRenderer.sprite = selectedSprite;
		decoObj.transform.localScale = spriteMask.transform.parent.localScale; 

		Debug.Log ("canDragAndScale: " + canDragAndScale);
		if (canDragAndScale) {
			DragAndScale ds = decoObj.AddComponent<DragAndScale>();
			ds.scaleSensitivity = 100f;
			ds.dragSensitivity = 30f;
			ds.scaleUnit = 0.1f;
		}
		decoObj.AddComponent<BoxCollider2D>();
		return decoObj;
	}

	/// <summary>
	/// Like addDecorationNormal, but the sprite also takes the photo's material.
	/// </summary>
	private GameObject addDecoration(string decoName, string decoImagePath, string decoImageName, bool canDragAndScale = true){
		GameObject decoObj = new GameObject();
		decoObj.name = decoName;
		decoObj.transform.parent = spriteMask.transform;
		decoObj.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, -1);

		SpriteRenderer spriteRenderer = decoObj.AddComponent<SpriteRenderer> ();
		Sprite[] sprites = Resources.LoadAll<Sprite> (decoImagePath);
		Sprite selectedSprite = null;
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites [i].name == decoImageName) {
				selectedSprite = sprites [i];
				break;
			}
		}
		spriteRenderer.sprite = selectedSprite;
		spriteRenderer.material = photo.GetComponent<SpriteRenderer>().material;
		decoObj.transform.localScale = spriteMask.transform.parent.localScale; 

		Debug.Log ("canDragAndScale: " + canDragAndScale);
		if (canDragAndScale) {
			DragAndScale ds = decoObj.AddComponent<DragAndScale>();
			ds.scaleSensitivity = 100f;
			ds.dragSensitivity = 30f;
			ds.scaleUnit = 0.1f;
		}
		decoObj.AddComponent<BoxCollider2D>();
		return decoObj;
	}

	/// <summary>
	/// Stamps into a given mask object. The renderer gets that object's first SpriteMask material,
	/// which initFace assigned for the part. The collider is added only when dragging is enabled.
	/// </summary>
	private GameObject addDecoration(GameObject parent, string decoName, string decoImagePath, string decoImageName, bool canDragAndScale = true){
		GameObject decoObj = new GameObject();
		decoObj.name = decoName;
		decoObj.transform.parent = parent.transform;
		decoObj.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, -1);

		SpriteRenderer spriteRenderer = decoObj.AddComponent<SpriteRenderer> ();
		Sprite[] sprites = Resources.LoadAll<Sprite> (decoImagePath);
		Sprite selectedSprite = null;
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites [i].name == decoImageName) {
				selectedSprite = sprites [i];
				break;
			}
		}
		spriteRenderer.sprite = selectedSprite;

		spriteRenderer.material = parent.GetComponent<SpriteMask>().maskMaterials[0];
		decoObj.transform.localScale = spriteMask.transform.parent.localScale; 

		Debug.Log ("canDragAndScale: " + canDragAndScale);
		if (canDragAndScale) {
			DragAndScale ds = decoObj.AddComponent<DragAndScale>();
			ds.scaleSensitivity = 100f;
			ds.dragSensitivity = 30f;
			ds.scaleUnit = 0.1f;
			decoObj.AddComponent<BoxCollider2D>();
		}

		return decoObj;
	}

	/// <summary>
	/// Album callback. Builds a sprite over the whole picked texture with a centred pivot, then
	/// resets the photo's scale, rotation and position so earlier edits don't carry over.
	/// </summary>
	private void selectedPhotoHandle(Sprite selectedPhoto)
	{
		Sprite mySprite = Sprite.Create (selectedPhoto.texture, new Rect (0, 0, selectedPhoto.texture.width, selectedPhoto.texture.height), new Vector2 (0.5f, 0.5f));
		photo.GetComponent<SpriteRenderer>().sprite = mySprite;
		photo.transform.localScale = new Vector3(1f, 1f, 1f);

		Quaternion rotation;
		rotation = new Quaternion(); 
		rotation.eulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
		photo.transform.localRotation = rotation;

		photo.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}
}
