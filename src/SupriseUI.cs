/*
 * Runs the surprise-card screen: a horizontal list of toggle items under a GridLayoutGroup and a
 * paged CenterView of eight cards, each shown as locked or unlocked according to GameData.
 * Clicking a fully visible list item sets GameData.supriseEditIndex, which the edit, save and
 * share handlers then read. Save and share reload that card's photo from disk through WWW,
 * re-encode it as JPG and pass the bytes on to the platform plugin. Scroll events keep list
 * toggles interactive only while they are fully in view. A rate-us popup follows an unlock, with
 * onSurpriseCardUnlocked running before onSurpriseCardOver, and the plugin events subscribed in
 * Start are removed in OnDestroy.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using DG.Tweening;

public class SupriseUI : MonoBehaviour {
	/// <summary>
	/// Passed to RateToolScript.RateForID when the rate-us OK button is pressed.
	/// </summary>
	private const string APP_ID = "YOUR_APP_STORE_ID";

	ScrollRect scrollRect;
	Transform itemsParent;


	public Transform shareAndSavePanel;
	public Button saveAndSharePhotoBtn;
	public Button savePhotoBtn;

    /// <summary>
    /// The list item chosen last, either by a click or by a CenterView page change; OnScrollRect
    /// shows its selection particles.
    /// </summary>
    RectTransform selectedItem;

    Transform popupCanvas2;
    Transform rateUsPanel;
    Animator rateUsAnim;
    Button closeRateUsBtn;
    Button okRateUsBtn;

    CenterView _centerView;
    public GameObject centerViewPanel;

    public GameObject btnMessage_IMG_Obj_iOS;
    public GameObject btnMessage_IMG_Obj_android;

    /// <summary>
    /// Set by onSurpriseCardUnlocked and read by onSurpriseCardOver, so the first must run before
    /// the second.
    /// </summary>
    int unlockedSurpriseIndex;

    public GameObject unlockTint;
    public GameObject canvasObj;

	/// <summary>
	/// Scroll position from the previous OnScrollRect call, used to tell whether the list is moving
	/// or still.
	/// </summary>
	private Vector2 lastPos = Vector2.zero;

	// Use this for initialization
	void Start () {
		scrollRect = transform.Find("ToolView/box1").GetComponentInChildren<ScrollRect>();
		itemsParent = scrollRect.GetComponentInChildren<GridLayoutGroup>().transform;
		// The scroll to the left edge runs after ConstDefine.SCROLL_DELAY_TIME through the
		// schedule manager, not in this frame.
		ScheduleManager.Schedule(delegate {
			ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
		}, ConstDefine.SCROLL_DELAY_TIME);

		PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
		PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;

		AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/The Jungle"));

		// InitScrollItems runs first and selects the first list item through OnClickItem;
		// InitContents then fills the eight center cards.
		InitScrollItems();

		InitContents();

        if (UIManager.openSupriseSceneWithNotice)
        {
            // Input on the canvas tagged "Canvas" is switched off when the scene opens with a
            // notice; nothing in this class turns it back on.
            Canvas rootCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
           
            rootCanvas.GetComponent<CanvasGroup>().interactable = false;
            rootCanvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        rateUsPanel = transform.parent.Find("popupCanvas2/RateUsView");
        rateUsPanel.gameObject.SetActive(false);
        rateUsAnim = rateUsPanel.GetComponent<Animator>();

        popupCanvas2 = transform.parent.Find("popupCanvas2");

        closeRateUsBtn = transform.parent.Find("popupCanvas2/RateUsView/BtnClose").GetComponent<Button>();
        okRateUsBtn = transform.parent.Find("popupCanvas2/RateUsView/BtnOk").GetComponent<Button>();

        rateUsPanel = transform.parent.Find("popupCanvas2/RateUsView");
        rateUsPanel.gameObject.SetActive(false);
        rateUsAnim = rateUsPanel.GetComponent<Animator>();

        closeRateUsBtn.onClick.AddListener(OnCloseRateUsPanelBtn);
        okRateUsBtn.onClick.AddListener(OnOkRateUsPanelBtn);


        _centerView = centerViewPanel.GetComponentInChildren<CenterView>();
        // Page numbers map to list items by name, so items must be named "0", "1" and so on; a
        // page with no matching item makes Find return null, and the next line then throws.
        _centerView.onPageChange.AddListener(delegate ()
        {
            Debug.Log("onPageChange1: " + _centerView.currentPage);

            Transform t = itemsParent.Find( _centerView.currentPage.ToString() );
            selectedItem = t.GetComponent<RectTransform>();
            t.gameObject.GetComponent<Toggle>().isOn = true;
        });

        // Only Android swaps the two message buttons; other platforms keep them as they are in the
        // scene.
        if (Application.platform == RuntimePlatform.Android) {
            btnMessage_IMG_Obj_iOS.SetActive(false);
            btnMessage_IMG_Obj_android.SetActive(true);
        }

        ModuleManager.Instance.EnterModule("selfie1.0_noncore_surprise", false);
    }

    private void onSurpriseCardUnlocked(string indexString) {
        // int.Parse throws FormatException on a non-numeric string. The index picks the list child
        // by position and the center card by the name "Item" plus the index, so the two orders
        // must agree.
        int index = int.Parse(indexString);
        Transform item = itemsParent.GetChild(index);
        item.Find("Locked").gameObject.SetActive(false);
        item.Find("Image").gameObject.SetActive(true);

        GameObject imgObj = transform.parent.Find("SupriseUI/CenterViewPanel/Container/Grid/Item" + index + "/Image").gameObject;
        imgObj.SetActive(true);
        GameObject lockObj = transform.parent.Find("SupriseUI/CenterViewPanel/Container/Grid/Item" + index + "/LockedImage").gameObject;
        lockObj.SetActive(false);

        unlockedSurpriseIndex = index;
    }

    private void onSurpriseCardOver() {
        // Turning the panel off and then on makes it run OnDisable and OnEnable even when it was
        // already showing.
        rateUsPanel.gameObject.SetActive(false);
        rateUsPanel.gameObject.SetActive(true);
        // Pages the center view to the card recorded by the latest unlock.
        _centerView.GotoPage(unlockedSurpriseIndex, true);
    }

    void OnDestroy() {
		PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
		PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
        // The permission callback is a closure over this screen's objects, so it is cleared here,
        // and the permission script is pointed back at the plugin manager's object.
        PluginManager.Instance.OnPermissionAction = null;
		RuntimePermissionScript.getInstance ().setGameObjectName (PluginManager.Instance.name);
        // As the camera screen does: none of this screen's schedules runs on its destroyed objects.
        ScheduleManager.UnScheduleAll();
    }

	void InitScrollItems() {
		Transform selectedTransform = null;
		int count = itemsParent.childCount;
		Transform child = null;
		for(int i = 0; i < count; i++) {
			child = itemsParent.GetChild(i);
			// Reuses an item's click handler if it has one, otherwise adds one, then routes every
			// click to OnClickItem.
			ScrollRectItemClickHandle handle = child.GetComponent<ScrollRectItemClickHandle>();
			if(handle == null) {
				handle = child.gameObject.AddComponent<ScrollRectItemClickHandle>();
			}
			handle.onClickItem = OnClickItem;

			if(i == 0) {
				selectedTransform = child;
            }
			if(GameData.instance.isSupriseUnlocked(i)) {
				child.Find("Locked").gameObject.SetActive(false);
				child.Find("Image").gameObject.SetActive(true);
			} else {
				child.Find("Locked").gameObject.SetActive(true);
				child.Find("Image").gameObject.SetActive(false);
			}
		}

        // With no children nothing is selected; otherwise the first item is turned on and handled
        // as if it had been clicked.
        if(selectedTransform != null) {
            selectedTransform.GetComponent<Toggle>().isOn = true;
            OnClickItem(selectedTransform);
        } 
    }

	void InitContents() {
		// The center grid is fixed at eight cards, Item0 to Item7; if one is missing, Find returns
		// null and the line throws.
		for(int i = 0; i < 8; i++) {
			GameObject imgObj = transform.parent.Find("SupriseUI/CenterViewPanel/Container/Grid/Item" + i + "/Image").gameObject;
			GameObject lockObj = transform.parent.Find("SupriseUI/CenterViewPanel/Container/Grid/Item" + i + "/LockedImage").gameObject;
			if (GameData.instance.isSupriseUnlocked(i)) {
				imgObj.SetActive(true);
				lockObj.SetActive(false);
				string path = GameData.instance.getSuprisePhotoSavePath(i);
				if(File.Exists(path)) {
					path = "file://" + path;
					StartCoroutine(showSupriseEffect(i, path));
				}
			} else {
				imgObj.SetActive(false);
				lockObj.SetActive(true);
			}
		}
	}

	IEnumerator showSupriseEffect(int index, string effectPath) {
		// The using block disposes the request once the coroutine resumes; on an error the card
		// keeps the image it has in the scene.
		using (WWW www = new WWW(effectPath)) {
			yield return www;
			if (www.error != null) Debug.Log("showSupriseEffect error: " + www.error);
			else if(www.isDone) {
				GameObject imgObj = transform.parent.Find("SupriseUI/CenterViewPanel/Container/Grid/Item" + index + "/Image").gameObject;
				Texture2D texture = www.texture;
				Debug.Log ("showSupriseEffect texture: " + texture);
				// The sprite covers the whole texture with a centered pivot, and the transform
				// reset then puts the image at the card's origin with no leftover scale, rotation
				// or offset.
				Sprite sp = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));

				imgObj.GetComponent<Image> ().sprite = sp;
				imgObj.transform.localScale = new Vector3 (1f, 1f, 1f);
				Quaternion rotation = new Quaternion ();
				rotation.eulerAngles = new Vector3 (0, 0, 0);
				imgObj.transform.localRotation = rotation;
				imgObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
			}
		}
	}



	// on image click...
	void OnClickItem(Transform clickedTransform) {
        Debug.Log ("clicked: " + clickedTransform.name);

        // Clears selection and click particles on every item first; ItemClickParticles is
        // optional, while ItemSelectedParticles must exist on each item.
        Transform child = null;
        int count = itemsParent.childCount;
        for (int i = 0; i < count; i++)
        {
            child = itemsParent.GetChild(i);

            child.Find("ItemSelectedParticles").gameObject.SetActive(false);
            if (child.Find("ItemClickParticles") != null)
            {
                child.Find("ItemClickParticles").gameObject.SetActive(false);
            }
        }

        selectedItem = clickedTransform.GetComponent<RectTransform>();
        // Only a fully visible item becomes the edit target; a partly hidden one just has its
        // handler's clicked flag set.
        if (FullVisible(clickedTransform, scrollRect.GetComponent<Transform>())) {
            // full visible 
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/DIY_Click+粒子音效", 1f, 0f);
			// open surprise ui
			GameData.supriseEditIndex = int.Parse(clickedTransform.name);
			// The edit index comes from the item's name, which must parse as an integer. If the
			// indicator's iPage is null, no page is shown.
			PageIndicator indicator = scrollRect.transform.Find("content").GetComponent<PageIndicator>();
			if (indicator.iPage != null) {
				indicator.iPage.ShowPage(GameData.supriseEditIndex);
			}
			// Save and share stay disabled unless a photo for this card exists on disk.
			savePhotoBtn.interactable = false;
			saveAndSharePhotoBtn.interactable = false;
			string photoPath = GameData.instance.getSuprisePhotoSavePath(GameData.supriseEditIndex);
			if(File.Exists(photoPath)) {
				savePhotoBtn.interactable = true;
				saveAndSharePhotoBtn.interactable = true;
			}
			if(GameData.instance.isSupriseUnlocked(GameData.instance.currentSurpriseFaceIndex)) {
			}
		} else {
			ScrollRectItemClickHandle handle = clickedTransform.GetComponent<ScrollRectItemClickHandle>();
			handle.clicked = true;
		}
	}


	public void OnScrollRect(Vector2 v2) {
        // A move of less than 0.01 between calls counts as stopped: going from (0.5, 0) to (0.505,
        // 0) is a move of 0.005, so the looping scroll sound stops, while a larger step starts it
        // again.
        if (Vector2.Distance(v2, lastPos) < 0.01f)
        {
            AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/Scroll 02");
        }
        else
            AudioManager.Instance.PlayMusic("Sounds/SoundEffects/Scroll 02", 1f, true);
        
        lastPos = v2;
        if (selectedItem != null) {
			// Selection particles show only while the selected item is fully visible and
			// IapManager grants rights for the current item type and this item's index.
			if(FullVisible(selectedItem, scrollRect.GetComponent<Transform>()) && IapManager.instance.CheckRights(GameData.instance.itemType, int.Parse(selectedItem.name))) {
				selectedItem.Find("ItemSelectedParticles").gameObject.SetActive(true);
			} else {
				selectedItem.Find("ItemSelectedParticles").gameObject.SetActive(false);
			}
		}

		Transform child = null;
		int count = itemsParent.childCount;
		for(int i = 0; i < count; i++) {
			child = itemsParent.GetChild(i);

			// Partly hidden items get non-interactive toggles, so only fully visible items can be
			// toggled.
			if(FullVisible(child, scrollRect.GetComponent<Transform>())) {
				child.GetComponent<Toggle>().interactable = true;
			} else {
				child.GetComponent<Toggle>().interactable = false;
			}
		}
	}


	/// <summary>
	/// Checks only the horizontal extent, with 5 world units of slack on each side.
	/// </summary>
	bool FullVisible(Transform subRect, Transform rect) {
		bool fullVisible = false;

		Vector3[] corners = new Vector3[4];
		Vector3[] containerCorners = new Vector3[4];

		subRect.GetComponent<RectTransform>().GetWorldCorners(corners);
		rect.GetComponent<RectTransform>().GetWorldCorners (containerCorners);
		// GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
		// so indices 0 and 2 give the left and right edges. With a container from x=0 to x=800, an
		// item spanning -4 to 96 counts as visible, while one spanning 700 to 806 does not,
		// because 806 is not below 805.
		if (corners[0].x > containerCorners[0].x - 5f  && corners[2].x < containerCorners[2].x + 5f) {
			fullVisible = true;
		}
		return fullVisible;
	}

	void Update () {
	}


	public void OnEditBtn() {
		// A locked card does not open the preview.
		if (GameData.instance.isSupriseUnlocked (GameData.supriseEditIndex)) {
			UIManager.OpenSuprisePreviewScene(0);
		}
	}

	public void OnOkBtn() {
	    DragAndScale.usefull = false;
	    AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/button_back", 1f, 0f);
		
		// The coroutine loads and saves over later frames; the button is disabled for 2 seconds
		// whatever the outcome.
		StartCoroutine(saveSurpriseCard());

		savePhotoBtn.interactable = false;
		ScheduleManager.Schedule(delegate {
			savePhotoBtn.interactable = true;
		}, 2.0f);

		GameData.instance.currentSurpriseFaceIndex = 0;
	}

	public void OnCancelBtn() {
	    AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click", 1f, 0f);

	    UIManager.OpenTakingPhotoOfDIY(0f, true);
		GameData.instance.currentSurpriseFaceIndex = 0;
	}

	public void OnSahreBtn() {
	    DragAndScale.usefull = false;
	    AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/button_back", 1f, 0f);
	    
	    AudioManager.Instance.PlayMusic("Sounds/VoiceOver/" + 29, 1.0f, false);

		StartCoroutine(shareSurpriseCard());

		// Disabled for 2 seconds, though shareSurpriseCard turns it back on sooner when loading
		// succeeds.
		saveAndSharePhotoBtn.interactable = false;
		ScheduleManager.Schedule(delegate {
			saveAndSharePhotoBtn.interactable = true;
		}, 2.0f);
	}

	IEnumerator shareSurpriseCard() {
		// Reads the current edit card's photo back from disk; the texture is destroyed as soon as
		// it has been encoded to JPG at quality 90.
		string path = "file:///" + GameData.instance.getSuprisePhotoSavePath(GameData.supriseEditIndex);
		using (WWW www = new WWW(path)) {
			yield return www;
			if (www.error != null) Debug.Log("shareSurpriseCard error: " + www.error);
			else if(www.isDone) {
				Texture2D texture = www.texture;
				byte[] jpgBytes = texture.EncodeToJPG(90);
				Destroy(texture);
				// The bytes are left in GameData.shareImgBytes for the share-and-save panel that
				// opens next.
				GameData.shareImgBytes = jpgBytes;
				shareAndSavePanel.gameObject.SetActive(true);
				saveAndSharePhotoBtn.interactable = true;
			}
		}
	}

        
	IEnumerator saveSurpriseCard() {
		string path = "file:///" + GameData.instance.getSuprisePhotoSavePath(GameData.supriseEditIndex);
		using (WWW www = new WWW(path)) {
			yield return www;
			if (www.error != null) Debug.Log("saveSurpriseCard error: " + www.error);
			else if(www.isDone) {
				Texture2D texture = www.texture;
				byte[] m_bytes = texture.EncodeToJPG(90);
				Destroy(texture);

				// The callback is stored before the permission request so it is in place when the
				// result arrives, and it captures the encoded bytes. A denial shows the failure
				// dialog only on Android.
				PluginManager.Instance.OnPermissionAction = delegate(bool value) {
					if(value) {
	                    PluginManager.Instance.sharePlugin.SaveImage("CrazyAnimalSelfie", m_bytes, m_bytes.Length);
					} else if(Application.platform == RuntimePlatform.Android) {
	                    OnImageSaveFailed();
					}
				};
				// 101 is the request code sent along with the write-external-storage permission.
				PluginManager.Instance.permissiom.requestRuntimePermissions(101, (long)RuntimePermissionScript.PERMISSIONS.WRITE_EXTERNAL_STORAGE);
			}
		}
	}
        

	IEnumerator TakePhoto() {
		//显示UI canvas
	 	Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
		// The tagged canvas's plane distance is raised to 10000 for the capture and set back to
		// the saved value at the end of the coroutine.
		var savedPlaneDistance = canvas.planeDistance;
		canvas.planeDistance = 10000;

		//截图
		yield return new WaitForEndOfFrame();
		// Reading pixels after WaitForEndOfFrame captures the frame once it has been fully
		// rendered.
		Texture2D texture = Capture();
		byte [] m_bytes = texture.EncodeToJPG(90);
		GameData.shareImgBytes = m_bytes;
		PluginManager.Instance.OnPermissionAction = delegate(bool value) {
			if(value) {
				PluginManager.Instance.sharePlugin.SaveImage("CrazyAnimalSelfie", m_bytes, m_bytes.Length);
			} else if(Application.platform == RuntimePlatform.Android) {
                OnImageSaveFailed();
			}
		};
        PluginManager.Instance.permissiom.requestRuntimePermissions (101, (long)RuntimePermissionScript.PERMISSIONS.WRITE_EXTERNAL_STORAGE);

        //还原UI canvas
		canvas.planeDistance = savedPlaneDistance;
	}

	Texture2D Capture()
	{
		var pLeftBottom = GameObject.Find("LeftBottom");
		var pRightTop = GameObject.Find("RightTop");

		// Two scene objects, "LeftBottom" and "RightTop", bound the capture; their world positions
		// are projected to screen pixels.
		var pLeftBottomPos = Camera.main.WorldToScreenPoint(pLeftBottom.transform.position);
		pLeftBottomPos.x = pLeftBottomPos.x < 0 ? 0 : pLeftBottomPos.x;
		pLeftBottomPos.y = pLeftBottomPos.y < 0 ? 0 : pLeftBottomPos.y;
		var pRightTopPos = Camera.main.WorldToScreenPoint(pRightTop.transform.position);
		// Only the bottom-left is clamped to zero, and the width and height to the screen edge. On
		// a 1080x1920 screen with markers at (-20, 100) and (1100, 700), the bottom-left becomes
		// (0, 100), the width 1080 - 0 = 1080 and the height 700 - 100 = 600.
		var width = pRightTopPos.x > Screen.width ? Screen.width - pLeftBottomPos.x : pRightTopPos.x - pLeftBottomPos.x;
		var height = pRightTopPos.y > Screen.height ? Screen.height - pLeftBottomPos.y : pRightTopPos.y - pLeftBottomPos.y;
		Debug.Log("Ori: " + pLeftBottomPos.x + ", " + pLeftBottomPos.y + "width: " + width + " height: " + height);
		Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);
		// An RGB24 texture without mipmaps; ReadPixels copies that screen rect into it at (0, 0),
		// and Apply uploads the result.
		Texture2D texture = new Texture2D((int)width , (int)height, TextureFormat.RGB24, false);
		Rect rect = new Rect(pLeftBottomPos.x, pLeftBottomPos.y, width, height);
		texture.ReadPixels(rect, 0, 0, false);
		texture.Apply();

		return texture;
	}

	void OnImageSaveFailed() {
		// Bound to the plugin's save-failed event in Start, and also called directly when
		// permission is denied on Android.
		PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
	}

	void OnImageSaveSuccessed() {
		PluginManager.Instance.internalSDk.popAlertDialog("Photo saved in album.");
	}

	public void OnCloseRateUsPanelBtn(){
        AudioManager.Instance.PlayMusic("Sounds/VoiceOver/" + 28, 1.0f, false);
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_close", 1f, 0f);

        // The exit animation gets 0.3 seconds before the panel is deactivated.
        rateUsAnim.SetTrigger("exit");
		ScheduleManager.Schedule(delegate {
			rateUsPanel.gameObject.SetActive(false);
		}, 0.3f);
    }
    
    public void OnOkRateUsPanelBtn(){
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click", 1f, 0f);

        rateUsAnim.SetTrigger("exit");
		ScheduleManager.Schedule(delegate {
			rateUsPanel.gameObject.SetActive(false);
		}, 0.3f);

        // Besides closing the panel, this passes APP_ID and an empty string to RateForID.
        RateToolScript rateToolClass = new RateToolScript();
        rateToolClass.RateForID(APP_ID, String.Empty);
    }
}
