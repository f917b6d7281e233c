/*
 * Runs the DIY selfie screen. Awake finds its buttons, panels and animators by child path and
 * wires them. A category handler stores the chosen category in GameData.instance.itemType and
 * calls InitDiyItems. InitDiyItems and its coroutine rebuild the horizontal item bar for that
 * category and name each item by its position. OnClickItem reads that name back and passes the
 * matching index to onClickItem subscribers. The photo and video buttons start coroutines that
 * hide the UI, read a screen rectangle between two scene markers, save the result and open the
 * decoration scene. isCapturing and frontFace are shared between the capture path, the scroll
 * sound and the flash logic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using OpenCVForUnity;


/// <summary>
/// Every child path and sibling path used here must exist, because lookups are chained straight
/// into GetComponent. The siblings are popupCanvas, popupCanvas2 and PhotoTakingView under the same
/// parent.
/// </summary>
public class TakingPhotoOfDiy : MonoBehaviour
{
    public Button eyeShadowBtn;
    public Button faceFilterBtn;
    public Button rougeBtn;
    public Button headWearBtn;
    public Button blusherBtn;
    public Button hideBtn;
    public Button showBtn;
    public Button inEffectBtn;
    public Button photoDecorationBtn;
    public Button takingPhotoBtn;
    public Button returnBtn;
    public Animator animator1;
    public Animator animator2;
    public Animator animator3;
    public Transform secondItemsView;
    public Transform firstItemsView;

    public Transform scrollRectMain;
    public Transform itemsParentMain;

    public Transform scrollRect;
    public Transform itemsParent;
    public Transform scrollItem;
    public Transform scrollNewFaceFilterItem;

    /// <summary>
    /// The last item accepted by OnClickItem. OnScrollRect switches its selection particles on or
    /// off as it scrolls in and out of full view.
    /// </summary>
    private RectTransform selectedItem;
    /// <summary>
    /// Shared scene particle object, restarted by toggling it off and on when the no-makeup item
    /// "0" is picked outside the face-filter category.
    /// </summary>
    private GameObject particles;

    /// <summary>
    /// True while the item panels are shown. It decides which trigger OnHideOrShowBtn fires, and
    /// RestoreShowAndHideBtns sets it back to true.
    /// </summary>
    private bool show = true;
    private Transform faceFrame;
    private Button showBoxBtn;
    /// <summary>
    /// True once a non-zero item has been applied. RecognisedFace and UrgeUserFace do nothing while
    /// it is false.
    /// </summary>
    private bool isMakeUp = false;
    /// <summary>
    /// True for the front camera. Flash requests pass !frontFace or skip the front camera, so only
    /// the rear camera is asked to light.
    /// </summary>
    private bool frontFace = true;

    /// <summary>
    /// Receives the clicked item, the current category and an index. For face filters the index is
    /// the item name minus one; for other categories it is the name itself.
    /// </summary>
    public UnityAction<Transform, ItemType, int> onClickItem;
    public UnityAction<bool> onFlipCamera;
    public UnityAction<bool> onCameraFlash;
    public GameObject captureShot;
    public GameObject videoRecordCavasObj;
    public GameObject recordProgressObj;

    /// <summary>
    /// Voice-over path started by the previous item click, kept so the next click can stop it
    /// before playing another.
    /// </summary>
    private string lastPlayFile = string.Empty;
    /// <summary>
    /// Previous normalized scroll position. A move smaller than 0.01 from it counts as the bar
    /// having stopped.
    /// </summary>
    private Vector2 lastPos = Vector2.zero;
    private bool showAll = true;

    private Transform popupCanvas2;
    private Transform rateUsPanel;
    private Animator rateUsAnim;
    private Transform quitGamePanel;
    private Button closeRateUsBtn;
    private Button okRateUsBtn;
    private Button closeQuitGameBtn;
    private Button okQuitGameBtn;

    public GameObject giftBtnObj;
    public GameObject captureBtnObj;
    public GameObject videoBtnObj;
    public GameObject menuObj;
    public GameObject lightBtnObj;
    public GameObject quadCameraObj;
    /// <summary>
    /// Repeating particle replay for the add-new-face item. It is kept so InitDiyItems can
    /// unschedule it before destroying that item.
    /// </summary>
    private UnityAction newFaceAct;
    // The bar's loader of new-face items; a rebuild stops the one still loading.
    private Coroutine newFaceFilterItemLoader;
    /// <summary>
    /// Created lazily by ShowItemClickParticle and then reused for every later click.
    /// </summary>
    private GameObject itemClickParticle;

    /// <summary>
    /// Set for the whole run of TakePhoto or SeriousPhotoes, so scrolling during a capture starts
    /// no scroll sound.
    /// </summary>
    private bool isCapturing = false;

    void Awake()
    {
        // Transform.Find returns null for a missing child, so each chained GetComponent below
        // throws at the first path that does not match the hierarchy.
        Transform popCanvas = transform.parent.Find("popupCanvas");
        gameObject.AddComponent<HomeAndShopBtnDeal>().parentTransform = popCanvas;

        faceFilterBtn = transform.Find("box1/GameObject/ScrollRect/content/face_1").GetComponent<Button>();
        eyeShadowBtn = transform.Find("box1/GameObject/ScrollRect/content/eye_shadow_1").GetComponent<Button>();
        rougeBtn = transform.Find("box1/GameObject/ScrollRect/content/rouge_1").GetComponent<Button>();
        headWearBtn = transform.Find("box1/GameObject/ScrollRect/content/headwear_1").GetComponent<Button>();
        blusherBtn = transform.Find("box1/GameObject/ScrollRect/content/blusher_1").GetComponent<Button>();
        hideBtn = transform.Find("box/btn_down").GetComponent<Button>();
        showBtn = transform.Find("box/btn_up").GetComponent<Button>();
        inEffectBtn = transform.Find("box/btn_diy").GetComponent<Button>();
        photoDecorationBtn = transform.Find("box/btn_photo").GetComponent<Button>();
        takingPhotoBtn = transform.Find("box/btn_camera").GetComponent<Button>();

        // The screen opens with panels shown (show is true), so only the hide button is visible at
        // first.
        showBtn.gameObject.SetActive(false);
        hideBtn.onClick.AddListener(OnHideOrShowBtn);
        showBtn.onClick.AddListener(OnHideOrShowBtn);
        inEffectBtn.onClick.AddListener(OnInEffectBtn);
        photoDecorationBtn.onClick.AddListener(OnPhotoDecorationBtn);
        takingPhotoBtn.onClick.AddListener(OnTakingPhotoBtn);
        firstItemsView = transform.Find("box1");

        secondItemsView = transform.Find("DIYItemView");
        // Left active through Awake. Start turns it off, and showFaceFilterIcon turns it back on
        // one second later.
        secondItemsView.gameObject.SetActive(true);
        returnBtn = secondItemsView.Find("box1/btn_return").GetComponent<Button>();
        returnBtn.onClick.AddListener(OnReturnBtn);

        scrollRect = transform.Find("DIYItemView/box1/ScrollRect");
        itemsParent = scrollRect.GetComponent<ScrollRect>().content;
        scrollItem = scrollRect.Find("Item");
        // The two templates stay hidden. Bar items are clones of them, and each clone is activated
        // on its own.
        scrollItem.gameObject.SetActive(false);
        scrollNewFaceFilterItem = scrollRect.Find("ItemNewFaceFilter");
        scrollNewFaceFilterItem.gameObject.SetActive(false);

        // Each scroll move drives the scroll sound, the selected item's particles and which items
        // stay clickable.
        scrollRect.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollRect);

        scrollRectMain = transform.Find("box1/GameObject/ScrollRect");
        itemsParentMain = scrollRectMain.GetComponent<ScrollRect>().content;

        faceFrame = transform.parent.Find("PhotoTakingView");
        // Hidden until UrgeUserFace asks the user to bring a face into frame.
        faceFrame.gameObject.SetActive(false);

        animator1 = GetComponent<Animator>();
        animator2 = transform.Find("DIYItemView").GetComponent<Animator>();
        animator3 = faceFrame.GetComponent<Animator>();


        // GameObject.Find only returns active objects, so Canvas/Particles must be active in the
        // scene when Awake runs. It is switched off right after being found.
        particles = GameObject.Find("Canvas/Particles");
        particles.SetActive(false);

        popupCanvas2 = transform.parent.Find("popupCanvas2");
        closeRateUsBtn = transform.parent.Find("popupCanvas2/RateUsView/BtnClose").GetComponent<Button>();
        okRateUsBtn = transform.parent.Find("popupCanvas2/RateUsView/BtnOk").GetComponent<Button>();
        closeQuitGameBtn = transform.parent.Find("popupCanvas2/QuitGameView/BtnClose").GetComponent<Button>();
        okQuitGameBtn = transform.parent.Find("popupCanvas2/QuitGameView/BtnOk").GetComponent<Button>();

        rateUsPanel = transform.parent.Find("popupCanvas2/RateUsView");
        // Only the rate panel is hidden here; the quit panel keeps whatever state the scene gave
        // it.
        rateUsPanel.gameObject.SetActive(false);
        rateUsAnim = rateUsPanel.GetComponent<Animator>();
        quitGamePanel = transform.parent.Find("popupCanvas2/QuitGameView");

        closeRateUsBtn.onClick.AddListener(OnCloseRateUsPanelBtn);
        okRateUsBtn.onClick.AddListener(OnOkRateUsPanelBtn);
        closeQuitGameBtn.onClick.AddListener(OnCloseQuitGamePanelBtn);
        okQuitGameBtn.onClick.AddListener(OnOkQuitGamePanelBtn);

        UIManager.instance.LockScreen(1.3f);

        showBoxBtn = transform.Find("btn_up").GetComponent<Button>();
        showBoxBtn.onClick.AddListener(OnShowBoxBtn);
        showBoxBtn.gameObject.SetActive(false);

        // Sounds are started through ScheduleManager with zero delay instead of being played
        // inline in Awake.
        ScheduleManager.Schedule(() => {
            AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/day in the forest"), true);
            AudioManager.Instance.PlaySoundEffect("Sounds/VoiceOver/2");
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open");
        }, 0f, false);

        // These handlers are taken off again in OnDestroy.
        PluginManager.Instance.OnAdsRemoveHandler += OnCloseVedio;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShow;

        // The gift button stays visible only when surprise 0 is unlocked.
        if (!GameData.instance.isSupriseUnlocked(0)) {
            giftBtnObj.SetActive(false);
        }
    }

    public void Start()
    {
        // The camera starts front-facing (frontFace is true), and OnCameraFlip only shows the
        // flash button for the rear camera.
        lightBtnObj.SetActive(false);
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRectMain.GetComponent<RectTransform>(), itemsParentMain.GetComponent<RectTransform>());
        }, 0f, false);
        secondItemsView.gameObject.SetActive(false);
        ScheduleManager.Schedule(() => {
            // After one second the face-filter category opens by default, building its item bar.
            showFaceFilterIcon();
        }, 1f, false);
        // The quad camera takes the main camera's orthographic size, so the screen rectangle
        // getCaptureRect computes through Camera.main also fits the frames SeriousPhotoes reads
        // from this camera's render texture.
        ScheduleManager.Schedule(() => {
            Camera camera = quadCameraObj.GetComponent<Camera>();
            camera.orthographicSize = Camera.main.orthographicSize;
        }, 1f);
        ModuleManager.Instance.EnterModule("selfie1.0_core_photo");
    }

    void OnDestroy()
    {
        // Clears scheduled callbacks through ScheduleManager, then unhooks the two ad handlers
        // added in Awake so PluginManager stops calling into this destroyed component.
        ScheduleManager.UnScheduleAll();
        PluginManager.Instance.OnAdsRemoveHandler -= OnCloseVedio;
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
    }

    public void OnCloseVedio(AdType adType)
    {
        // Only rewarded ads are handled, mirroring OnAdsShow, which stops all music for the same
        // ad type.
        if (adType == AdType.AdTypeRewardedAds)
        {
            AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/day in the forest"), true);
        }
    }
    public void OnAdsShow(AdType adType)
    {
        if (adType == AdType.AdTypeRewardedAds)
        {
            AudioManager.Instance.StopBgMusic();
            AudioManager.Instance.StopAllMusic();
        }
    }

    /// <summary>
    /// Shared by Start and OnFaceFilterBtn. itemType must be set before InitDiyItems, because the
    /// rebuild, the icon paths and OnClickItem all read it.
    /// </summary>
    void showFaceFilterIcon()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
        Debug.Log("Clicked OnFaceFilterBtn");
        GameData.instance.itemType = ItemType.eDiyFaceFilter;
        secondItemsView.gameObject.SetActive(true);
        InitDiyItems();
        // The scroll to the left edge is deferred so it runs after the rebuild above has placed
        // the new items.
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f, false);
    }

    public void OnFaceFilterBtn(Toggle toggle)
    {
        // Toggle handlers also fire when a toggle turns off. Only the toggle turning on rebuilds
        // the bar, so switching categories rebuilds once.
        if (!toggle.isOn)
        {
            return;
        }
        showFaceFilterIcon();
    }

    public void OnEyeShadowBtn(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
        Debug.Log("Clicked OnEyeShadowBtn");
        GameData.instance.itemType = ItemType.eDiyEyeShadow;
        secondItemsView.gameObject.SetActive(true);
        InitDiyItems();
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f, false);
    }

    /// <summary>
    /// Nose icons come only from GetBuildInIconSprite, which has an eDiyNose case building "nose2_"
    /// paths.
    /// </summary>
    public void OnNoseBtn(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
        Debug.Log("Clicked OnNoseBtn");
        GameData.instance.itemType = ItemType.eDiyNose;
        secondItemsView.gameObject.SetActive(true);
        InitDiyItems();
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f, false);
    }

    /// <summary>
    /// Head wear built-in icons use the "ear2_" prefix in GetBuildInIconSprite.
    /// </summary>
    public void OnheadWearBtn(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            return;
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
        Debug.Log("Clicked OnheadWearBtn");
        GameData.instance.itemType = ItemType.eDiyHeadWear;
        secondItemsView.gameObject.SetActive(true);
        InitDiyItems();
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f, false);
    }

    /// <summary>
    /// Blusher built-in icons use the "face2_" prefix in GetBuildInIconSprite.
    /// </summary>
    public void OnBlusherBtn(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            return;
        }

        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
        Debug.Log("Clicked OnBlusherBtn");
        GameData.instance.itemType = ItemType.eDiyBlusher;
        secondItemsView.gameObject.SetActive(true);
        InitDiyItems();
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f, false);
    }

    /// <summary>
    /// One handler for both arrow buttons. show picks the trigger sent to both animators, and the
    /// buttons swap visibility so only the opposite action can be clicked next.
    /// </summary>
    void OnHideOrShowBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        UIManager.instance.LockScreen(ConstDefine.LOCK_SCREEN_TIME_SHOW_HIDE);
        if (show)
        {
            animator1.SetTrigger("hide");
            animator2.SetTrigger("hide");
            show = false;
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_close");
            hideBtn.gameObject.SetActive(false);
            showBtn.gameObject.SetActive(true);
        }
        else
        {
            animator1.SetTrigger("show");
            animator2.SetTrigger("show");
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open");
            show = true;
            showBtn.gameObject.SetActive(false);
            hideBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Resets the flag and arrow buttons without firing any animator trigger. TakePhoto calls it
    /// after its own "takePhoto" trigger.
    /// </summary>
    void RestoreShowAndHideBtns()
    {
        show = true;
        showBtn.gameObject.SetActive(false);
        hideBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Goes from the item list back to the category bar. The show flag is left unchanged.
    /// </summary>
    void OnReturnBtn()
    {
        UIManager.instance.LockScreen(ConstDefine.LOCK_SCREEN_TIME_SHOW_HIDE);
        animator1.SetTrigger("show");
        firstItemsView.gameObject.SetActive(true);
        secondItemsView.gameObject.SetActive(false);
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open");
    }

    void OnInEffectBtn()
    {
        Debug.Log("OnInEffectBtn");
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        UIManager.OpenTakingPhotoOfBuildinEffects(1, false);
    }

    void OnPhotoDecorationBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        Debug.Log("OnPhotoDecoretionBtn");
        UIManager.OpenPhotoDecorationScene(1, false);
    }

    /// <summary>
    /// Capture and video buttons share two slots. The one whose world x lies within 1 of zero is
    /// the centered, active one. Pressing the off-center button swaps the two positions, with the
    /// centered one at scale 1 and the side one at 0.7. For example, capture at x 2 and video at 0
    /// trade places on the first press, and the second press takes the photo.
    /// </summary>
    void OnTakingPhotoBtn()
    {
        if (Mathf.Abs(captureBtnObj.transform.position.x) < 1)
        {
            Debug.Log("OnTakingPhotoBtn");
            StartCoroutine(TakePhoto());
            // StartCoroutine runs TakePhoto up to its first yield before this line, so the flash
            // request comes right after the countdown starts.
            useCameraLight(false);
        }
        else
        {
            Vector3 v = captureBtnObj.transform.position;
            captureBtnObj.transform.position = videoBtnObj.transform.position;
            videoBtnObj.transform.position = v;
            videoBtnObj.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
            captureBtnObj.transform.localScale = new Vector3(1f, 1f, 1f);
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
        }
    }

    public void OnCameraLightTurnOn(Toggle toggle)
    {
        GameData.instance.setFlashLightOpened(toggle.isOn);
        GameObject backgroundObj = toggle.gameObject.transform.Find("Background").gameObject;
        Image img = backgroundObj.GetComponent<Image>();
        // The toggle state is saved first. While on, the Background image gets alpha 0; while off,
        // it is drawn opaque.
        if (toggle.isOn) {
            img.color = new Color(255, 255, 255, 0);
        } else {
            img.color = new Color(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// afterCapture is false before a capture and true after it. eOff sends nothing. eOn sends
    /// !frontFace both times, so the rear camera gets true and the front camera false. eAuto acts
    /// only for the rear camera, sending true before and false after.
    /// </summary>
    void useCameraLight(bool afterCapture=false) {
        GameData.FlashlightState state = GameData.instance.getFlashLightState();
        switch (state) {
        case GameData.FlashlightState.eOff:
            break;
        case GameData.FlashlightState.eOn:
            onCameraFlash.Invoke(!frontFace);
            break;
        case GameData.FlashlightState.eAuto:
            if (!frontFace)
            {
                if (afterCapture) {
                    onCameraFlash.Invoke(false);
                } else {
                    onCameraFlash.Invoke(true);
                }
            }
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Sets the button sprite and the live flash for a newly chosen state. Off and auto send false.
    /// On sends true only for the rear camera, because auto lights only during capture through
    /// useCameraLight.
    /// </summary>
    void showCameraLight(GameData.FlashlightState state) {
        string spritePath = "UI2/";
        switch (state) {
        case GameData.FlashlightState.eOff:
            spritePath += "ui_1_off";
            onCameraFlash.Invoke(false);
            break;
        case GameData.FlashlightState.eOn:
            spritePath += "ui_1_on";
            if (!frontFace)
            {
                onCameraFlash.Invoke(true);
            }
            break;
        case GameData.FlashlightState.eAuto:
            spritePath += "ui_1_auto";
            onCameraFlash.Invoke(false);
            break;
        default:
            break;
        }
        lightBtnObj.GetComponent<Image>().sprite = Resources.Load<Sprite>(spritePath);
    }

    /// <summary>
    /// Cycles the stored state off to on to auto and back to off, saves it, then applies it.
    /// </summary>
    public void OnCameraLightBtn() {
        GameData.FlashlightState state = GameData.instance.getFlashLightState();
        switch (state) {
        case GameData.FlashlightState.eOff:
            state = GameData.FlashlightState.eOn;
            break;
        case GameData.FlashlightState.eOn:
            state = GameData.FlashlightState.eAuto;
            break;
        case GameData.FlashlightState.eAuto:
            state = GameData.FlashlightState.eOff;
            break;
        default:
            break;
        }
        GameData.instance.setFlashLightState(state);
        showCameraLight(state);
    }
    /// <summary>
    /// Mirror of OnTakingPhotoBtn, with the scales reversed after a swap. recording is set before
    /// the coroutine starts, and the loop in SeriousPhotoes ends early once
    /// GameData.instance.recording turns false.
    /// </summary>
    public void OnVideoBtn()
    {
        if (Mathf.Abs(videoBtnObj.transform.position.x) < 1)
        {
            Debug.Log("OnVideoBtn");
            GameData.instance.recording = true;
            StartCoroutine(SeriousPhotoes());
            useCameraLight(false);
        }
        else
        {
            Vector3 v = captureBtnObj.transform.position;
            captureBtnObj.transform.position = videoBtnObj.transform.position;
            videoBtnObj.transform.position = v;
            videoBtnObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            captureBtnObj.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
        }
    }

    public void OnGiftBtn()
    {
        Debug.Log("OnGiftBtn");
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
        UIManager.OpenSupriseScene(0f, true);
    }

    public void OnCameraFlip(Toggle toggle)
    {
        // A checked toggle means the rear camera. Subscribers receive the new frontFace value
        // before the flash button and flash state are updated.
        frontFace = !toggle.isOn;
        onFlipCamera.Invoke(frontFace);
        if (frontFace) {
            lightBtnObj.SetActive(false);
            showCameraLight(GameData.instance.getFlashLightState());
        } else {
            // The flash button is shown for the rear camera on every platform except Android. In
            // both branches the stored flash state is applied again for the new camera.
            if (Application.platform != RuntimePlatform.Android)
            {
                lightBtnObj.SetActive(true);
            }
            showCameraLight(GameData.instance.getFlashLightState());
        }
    }

    public void OnRateusBtn()
    {
        // Turning the panel off and on again makes its Animator restart from its entry state, even
        // if the panel was already open.
        rateUsPanel.gameObject.SetActive(false);
        rateUsPanel.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_open");
    }

    void OnCloseQuitGamePanelBtn()
    {
        quitGamePanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The panel is hidden before PluginManager is asked to quit.
    /// </summary>
    void OnOkQuitGamePanelBtn()
    {
        quitGamePanel.gameObject.SetActive(false);
        PluginManager.Instance.QuitGame();
    }

    /// <summary>
    /// Fires the exit trigger and deactivates the panel 0.3 seconds later, giving the exit
    /// animation time to play.
    /// </summary>
    public void OnCloseRateUsPanelBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_close");
        rateUsAnim.SetTrigger("exit");
        ScheduleManager.Schedule(() =>
        {
            rateUsPanel.gameObject.SetActive(false);
        }, 0.3f, false);
    }

    public void OnOkRateUsPanelBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
        rateUsAnim.SetTrigger("exit");
        ScheduleManager.Schedule(() =>
        {
            rateUsPanel.gameObject.SetActive(false);
        }, 0.3f, false);

        // The panel closes the same way as OnCloseRateUsPanelBtn before the rating request is
        // made.
        RateToolScript rateTool = new RateToolScript();
        rateTool.RateForID("APP_STORE_ID", string.Empty);
    }

    /// <summary>
    /// Records frames into the video directory until videoSeconds of frame time have passed or
    /// recording is cleared. The panels hide first, and the loop starts one second later.
    /// </summary>
    public IEnumerator SeriousPhotoes()
    {
        isCapturing = true;
        animator1.SetTrigger("hideAll");
        animator2.SetTrigger("hide");
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_close");
        yield return new WaitForSeconds(1f);
       
        AudioManager.Instance.PlayMusic("Sounds/SoundEffects/video recording blip", 1f);
        string dir = GameData.instance.getVideoSaveDir();

        //每次删除之前video的视频帧
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }

        Directory.CreateDirectory(dir);

        int frameCount = 0;

        // The capture rectangle is computed once. Every frame uses the same origin and the same
        // frameSize, which is also stored in GameData.
        Rect captureRect = getCaptureRect();
        GameData.instance.frameSize = new Size(captureRect.width, captureRect.height);
        Size frameSize = GameData.instance.frameSize;
        Size videoFrameSize = GameData.instance.videoFrameSize;

        Debug.Log("SeriousPhotoes begin");
        int startTime = System.DateTime.Now.Second;
        float time = GameData.instance.videoSeconds;
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float planeDistance = canvas.planeDistance;
        // The canvas plane distance is saved and restored after the loop. CanvasGroup input stays
        // blocked while the recording overlay is shown.
        canvas.planeDistance = 10000;

        canvas.GetComponent<CanvasGroup>().interactable = false;
        canvas.GetComponent<CanvasGroup>().blocksRaycasts = false;
        videoRecordCavasObj.SetActive(true);

        Image progress = recordProgressObj.GetComponent<Image>();
        progress.fillAmount = 0;

        Camera camera = quadCameraObj.GetComponent<Camera>();
        // A screen-sized render texture, so getCaptureRect's screen coordinates can be read from
        // it directly.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);
        camera.targetTexture = rt;
        camera.Render();
        while (time >= 0 && GameData.instance.recording)
        {
            // Each iteration waits for the end of the frame, then reads from rt by making it the
            // active render texture.
            yield return new WaitForEndOfFrame();
            RenderTexture.active = rt;

            Texture2D t = new Texture2D((int)frameSize.width, (int)frameSize.height, TextureFormat.RGB24, false);
            Rect rect = new Rect(captureRect.x, captureRect.y,
                        (int)frameSize.width, (int)frameSize.height);
            t.ReadPixels(rect, 0, 0, false);
            t.Apply();
            // The frame is read at frameSize, then scaled to videoFrameSize before JPG encoding.
            TextureScaler.scale(t, (int)videoFrameSize.width, (int)videoFrameSize.height);
            byte[] bytes = t.EncodeToJPG();
            // The path is built by plain concatenation, so the save directory must end with a
            // separator. Frames are named 0.jpg, 1.jpg and so on.
            string path = dir + frameCount + ".jpg";
            File.WriteAllBytes(path, bytes);

            // The first frame's texture is kept in GameData.instance.capturedTexture.
            if (frameCount == 0)
                GameData.instance.capturedTexture = t;
            frameCount++;
            // Progress is elapsed time over videoSeconds. For example, with 10 seconds and 7.5
            // left the bar is 0.25 full. Because the test is time >= 0, the loop stops on the
            // first frame that takes time below zero.
            time -= Time.deltaTime;
            progress.fillAmount = ((GameData.instance.videoSeconds - time) / GameData.instance.videoSeconds);
            RenderTexture.active = null;
            Resources.UnloadUnusedAssets();
        }
        Debug.Log("SeriousPhotoes end");
        // The camera is detached from rt before rt is destroyed, then the canvas distance and
        // overlay are restored.
        camera.targetTexture = null;
        Destroy(rt);

        canvas.planeDistance = planeDistance;
        videoRecordCavasObj.SetActive(false);

        Debug.Log("frameCount: " + frameCount);
        // Marks the capture as video, so the decoration scene opened next knows frames were
        // captured rather than a still.
        GameData.instance.isCapturedVideo = true;

        UIManager.OpenPhotoDecorationScene(0f, true);
        useCameraLight(true);
        AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/video recording blip");
        isCapturing = false;
    }

    /// <summary>
    /// Projects the scene markers LeftBottom and RightTop through Camera.main into screen space. A
    /// negative origin is clamped to 0, and a far corner past the screen edge is cut back to that
    /// edge. For example, on a 1080-wide screen, ori.x -20 becomes 0: end.x 1100 gives width 1080,
    /// and end.x 900 gives width 900.
    /// </summary>
    private Rect getCaptureRect() {
        GameObject leftBottom = GameObject.Find("LeftBottom");
        GameObject rightTop = GameObject.Find("RightTop");

        Vector3 ori = Camera.main.WorldToScreenPoint(leftBottom.transform.position);
        ori.x = ori.x < 0 ? 0 : ori.x;
        ori.y = ori.y < 0 ? 0 : ori.y;
        Vector3 end = Camera.main.WorldToScreenPoint(rightTop.transform.position);
        float width = end.x > Screen.width ? Screen.width - ori.x : end.x - ori.x;
        float height = end.y > Screen.height ? Screen.height - ori.y : end.y - ori.y;
        Debug.Log("Ori: " + ori.x + ", " + ori.y + "width: " + width + " height: " + height);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);
        return new Rect(ori.x, ori.y, width, height);
    }

    Sprite GetIconSprite(int firstIdx, int secondIdx)
    {
        string filePath = "UI/diy/DiyItemIcons/";
        switch (GameData.instance.itemType)
        {
            case ItemType.eDiyFaceFilter:
                filePath = "UI/TakePhoto/TakePhoto/";
                filePath += "Icon/" + firstIdx + "-" + secondIdx;
                break;
            case ItemType.eDiyBlusher:
                filePath += "BlusherIcons/" + firstIdx + "-" + secondIdx;
                break;
            case ItemType.eDiyEyeShadow:
                filePath += "EyeShadowIcons/" + firstIdx + "-" + secondIdx;
                break;
            case ItemType.eDiyHeadWear:
                filePath += "HeadWearIcons/" + firstIdx + "-" + secondIdx;
                break;
            case ItemType.eDiyRouge:
                filePath += "RougeIcons/" + firstIdx + "-" + secondIdx;
                break;
            default:
                filePath = string.Empty;
                break;
        }

        Debug.Log("filePath: " + filePath);
        if (string.IsNullOrEmpty(filePath)) {
            return null;
        } else {
            return Resources.Load<Sprite>(filePath);
        }
    }

    /// <summary>
    /// Builds a Resources path from the category and secondIdx, for example eye shadow with 3
    /// giving "UI2/BuildInItemsIcon/eye2_3". It returns null for other categories, and
    /// Resources.Load returns null when no sprite exists, which is what ends InitBuildInItems'
    /// loop.
    /// </summary>
    Sprite GetBuildInIconSprite(int firstIdx, int secondIdx)
    {
        string filePath = "UI2/BuildInItemsIcon/";
        switch (GameData.instance.itemType)
        {
            case ItemType.eDiyFaceFilter:
                filePath += "allface_" + secondIdx;
                break;
            case ItemType.eDiyBlusher:
                filePath += "face"+2+"_" + secondIdx;
                break;
            case ItemType.eDiyEyeShadow:
                filePath += "eye"+2+"_" + secondIdx;
                break;
            case ItemType.eDiyHeadWear:
                filePath += "ear"+2+"_" + secondIdx;
                break;
            case ItemType.eDiyNose:
                filePath += "nose"+2+"_" + secondIdx;
                break;
            default:
                filePath = string.Empty;
                break;
        }

        Debug.Log("filePath: " + filePath);
        if (string.IsNullOrEmpty(filePath)) {
            return null;
        } else {
            return Resources.Load<Sprite>(filePath);
        }
    }

    /// <summary>
    /// For face filters, loads each saved new-face icon from its local file with one WWW request
    /// per yield, then appends the built-in items. User faces are named 1 to N in list order, so
    /// OnClickItem can turn a name back into a position.
    /// </summary>
    private IEnumerator initNewFaceFilterItem()
    {
        if (GameData.instance.itemType == ItemType.eDiyFaceFilter)
        {
            List<NewFacePath> allNewFacePath = GameData.instance.listAllNewFace();
            
            int idx = 1;
            foreach (NewFacePath path in allNewFacePath)
            {
                WWW www = new WWW("file:///" + path.faceIcon);
                yield return www;

                // LoadImageIntoTexture sizes tex to the image; www.texture would make another texture.
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, true);
                www.LoadImageIntoTexture(tex);
                www.Dispose();
                // The sprite covers the whole loaded image with its pivot at the bottom-left
                // corner.
                Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

                GameObject go = Instantiate(scrollItem.gameObject);
                Transform tran = go.transform;
                tran.SetParent(itemsParent);
                tran.localScale = Vector3.one;
                go.name = idx + "";
                go.SetActive(true);
                tran.Find("Icon").GetComponentInChildren<Image>().sprite = sp;
                tran.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();
                // The background sprite is chosen by the face's typeIndex, and its pivot is
                // lowered to 0.35 of its height.
                Sprite bg = Resources.Load<Sprite>("UI2/NewFaceIconBg/icon_" + path.typeIndex);
                tran.Find("Background").GetComponentInChildren<Image>().sprite = bg;
                tran.Find("Background").GetComponentInChildren<Image>().SetNativeSize();
                tran.Find("Background").GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.35f);
                ScrollRectItemClickHandle handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
                if (handle == null)
                {
                    handle = go.AddComponent<ScrollRectItemClickHandle>();
                }
                // Unlike built-in items, these get no popCanvas and no InitLock call.
                handle.onClickItem = OnClickItem;
                idx++;
            }
        }
        // Built-ins are added after the loop, so they follow every user face in the bar.
        InitBuildInItems();
        yield return 0;
    }

    /// <summary>
    /// Names built-ins after item "0" and any user faces, so with two user faces the first built-in
    /// is "3". lockIndex counts from 1 on its own. The loop adds items until GetBuildInIconSprite
    /// finds no sprite for the next secondIdx.
    /// </summary>
    void InitBuildInItems()
    {
        int firstIdx = 1;
        int secondIdx = 1;
        List <NewFacePath> allNewFacePath = GameData.instance.listAllNewFace();
        int idx = 1;
        int lockIndex = 1;
        if (GameData.instance.itemType == ItemType.eDiyFaceFilter)
        {
            idx += allNewFacePath.Count;
        }
        while (true)
        {
            Sprite iconSprite = GetBuildInIconSprite(firstIdx, secondIdx);
            if (iconSprite != null)
            {
                GameObject go = Instantiate(scrollItem.gameObject);
                Transform tran = go.transform;
                tran.SetParent(itemsParent);
                tran.localScale = Vector3.one;
                go.name = idx + "";
                go.SetActive(true);
                tran.Find("Icon").GetComponentInChildren<Image>().sprite = iconSprite;
                ScrollRectItemClickHandle handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
                if (handle == null)
                {
                    handle = go.AddComponent<ScrollRectItemClickHandle>();
                }
                Transform popCanvas = transform.parent.Find("popupCanvas");
                handle.popCanvas = popCanvas;
                handle.onClickItem = OnClickItem;
                handle.InitLock(GameData.instance.itemType, lockIndex);
                secondIdx++;
                idx++;
                lockIndex++;
            }
            else
            {
                break;
            }
        }
        GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = itemsParent.GetComponent<RectTransform>();
        // When the loop ends, idx equals the number of items in the bar, including item "0". For
        // example, 1 + 2 user faces + 5 built-ins gives 8. The content width is that many cells
        // plus spacing and padding.
        rect.sizeDelta = new Vector2(idx * (grid.cellSize.x + grid.spacing.x) + grid.padding.left + grid.padding.right, grid.cellSize.y);
        // With a left-middle pivot and anchors, an x of minus the content width plus the viewport
        // width aligns the content's right edge with the view. For example, content 1200 and view
        // 800 give -400.
        rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(0, 0.5f);
        Vector3 anchoredPos = rect.anchoredPosition;
        anchoredPos.x = -rect.rect.width + scrollRect.GetComponent<RectTransform>().rect.width;
        rect.anchoredPosition = anchoredPos;
    }

    /// <summary>
    /// Rebuilds the bar for the current itemType. It cancels the previous add-new-face particle
    /// repeat, destroys the old items and creates item "0".
    /// </summary>
    void InitDiyItems()
    {
        if (newFaceAct != null)
        {
            ScheduleManager.UnSchedule(newFaceAct);
            newFaceAct = null;
        }
        UIManager.DestroyChildren(itemsParent);
        GameObject go = null;
        if (GameData.instance.itemType == ItemType.eDiyFaceFilter)
        {
            // In the face-filter category, item "0" is the add-new-face slot. Its particle replay
            // lambda holds this clone, so it must be unscheduled before the clone is destroyed, as
            // done at the top of the next rebuild.
            go = Instantiate(scrollNewFaceFilterItem.gameObject);
            newFaceAct = () =>
            {
                go.transform.Find("ItemClickParticles").gameObject.SetActive(false);
                go.transform.Find("ItemClickParticles").gameObject.SetActive(true);
            };

            ScheduleManager.Schedule(newFaceAct, 3, true, 5);
        }
        else
        {
            go = Instantiate(scrollItem.gameObject);
        }
        Transform tran = go.transform;
        tran.SetParent(itemsParent);
        tran.localScale = Vector3.one;
        go.name = "0";
        go.SetActive(true);
        ScrollRectItemClickHandle handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
        if (handle == null)
        {
            handle = go.AddComponent<ScrollRectItemClickHandle>();
        }
        handle.onClickItem = OnClickItem;
        handle.InitLock(GameData.instance.itemType, 0);

        // A quick category switch would otherwise leave the older loader adding items to the new
        // bar.
        if (newFaceFilterItemLoader != null)
            StopCoroutine(newFaceFilterItemLoader);
        newFaceFilterItemLoader = StartCoroutine(initNewFaceFilterItem());
    }

    /// <summary>
    /// Uses world corners 0 (bottom-left) and 2 (top-right) and compares x only, with 5 units of
    /// slack on each side. For example, with a view spanning 0 to 800, an item spanning 2 to 100
    /// counts as visible, and one spanning -10 to 90 does not.
    /// </summary>
    bool FullVisible(Transform subRect, Transform rect)
    {
        bool visible = false;
        Vector3[] subCorners = new Vector3[4];
        Vector3[] corners = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners);
        if (subCorners[0].x > corners[0].x - 5 && subCorners[2].x < corners[2].x + 5)
        {
            visible = true;
        }
        return visible;
    }

    /// <summary>
    /// First resets every item's particles and scales. Icons go back to their OriScaleObj scale and
    /// backgrounds to 1. The clicked item's name is then parsed as its bar position.
    /// </summary>
    private void OnClickItem(Transform clickedItem)
    {
        Transform tran = null;
        int count = itemsParent.childCount;
        for (int i = 0; i < count; ++i)
        {
            tran = itemsParent.GetChild(i);
            tran.Find("ItemSelectedParticles").gameObject.SetActive(false);
            tran.Find("ItemClickParticles").gameObject.SetActive(false);
            tran.Find("Icon").gameObject.transform.localScale = tran.Find("OriScaleObj").gameObject.transform.localScale;
            tran.Find("Background").gameObject.transform.localScale = new Vector3(1, 1, 1);
        }

        int indexIconSelect =  System.Convert.ToInt32(clickedItem.name);
        int indexIcon = indexIconSelect;
        if (GameData.instance.itemType == ItemType.eDiyFaceFilter)
        {
            List<NewFacePath> allNewFacePath = GameData.instance.listAllNewFace();
            // For face filters the rights check uses built-in numbering. For example, with two
            // user faces, item "4" becomes 2, which is the lockIndex InitBuildInItems gave it.
            indexIcon = indexIconSelect - allNewFacePath.Count;
        }
        // An item is accepted only while fully inside the view and allowed by IapManager. It is
        // then highlighted at 1.3 times its original icon scale.
        if (FullVisible(clickedItem, scrollRect) && IapManager.instance.CheckRights(GameData.instance.itemType, indexIcon))
        {
            selectedItem = clickedItem.GetComponent<RectTransform>();
            selectedItem.Find("ItemSelectedParticles").gameObject.SetActive(true);
            selectedItem.Find("ItemClickParticles").gameObject.SetActive(true);
            Vector3 oriScale = selectedItem.Find("OriScaleObj").gameObject.transform.localScale;
            selectedItem.Find("Icon").gameObject.transform.localScale = new Vector3(oriScale.x * 1.3f, oriScale.y * 1.3f, 1);
            selectedItem.Find("Background").gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1);
            if (onClickItem != null)
            {
                if (GameData.instance.itemType == ItemType.eDiyFaceFilter)
                {
                    // Face-filter item "0" opens face selection after a two-second pause. Other
                    // face items pass their name minus one, so item "4" sends index 3.
                    if (clickedItem.name == "0")
                    {
                        Debug.Log("Add new Face Filter");
                        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
                        AudioManager.Instance.PlayMusic("Sounds/VoiceOver/11", 1f);
                        UIManager.instance.LockScreen(2.0f);
                        ScheduleManager.Schedule(() =>
                        {
                            UIManager.OpenFaceSelectScene(0f, true);
                        }, 2.0f, false);
                        isMakeUp = false;
                    }
                    else
                    {
                        onClickItem(clickedItem, GameData.instance.itemType, indexIconSelect - 1);
                        isMakeUp = true;
                    }
                }
                else
                {
                    // Outside face filters the name is passed unchanged, and "0" means no makeup,
                    // which turns off the face prompts.
                    onClickItem(clickedItem, GameData.instance.itemType, indexIconSelect);
                    if (clickedItem.name == "0"){
                        isMakeUp = false;
                    }
                    else{
                        isMakeUp = true;
                    }
                }
            }

            //停止上一次的按钮异化的声音
            if (!string.IsNullOrEmpty(lastPlayFile)) {
                AudioManager.Instance.StopMusicByPath(lastPlayFile);
            }
            
            // A face-filter "0" records VoiceOver 11 as the last file. Any other "0" restarts the
            // shared particles.
            if (clickedItem.name == "0")
            {
                if (GameData.instance.itemType == ItemType.eDiyFaceFilter)
                {
                    AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
                    lastPlayFile = "Sounds/VoiceOver/" + 11;
                    AudioManager.Instance.PlayMusic(lastPlayFile, 1f);
                }
                else
                {
                    particles.SetActive(false);
                    particles.SetActive(true);
                    AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click+泡泡音效");
                }
            }
            else
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Bt_Click+粒子音效");
                // Random.Range with integers excludes the maximum, so one of voice-overs 3 to 9
                // plays and is kept for stopping on the next click.
                int index = Random.Range(3, 10);
                lastPlayFile = "Sounds/VoiceOver/" + index;
                AudioManager.Instance.PlayMusic(lastPlayFile, 1f);

                ShowItemClickParticle();
            }
        }
        else
        {
            // A rejected click only sets the item handle's clicked flag.
            ScrollRectItemClickHandle handle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
            handle.clicked = true;
        }
    }

    /// <summary>
    /// The particle is created once. Turning it off and on restarts it on every call.
    /// </summary>
    void ShowItemClickParticle() {
        if (itemClickParticle == null) {
            itemClickParticle = Instantiate(Resources.Load<GameObject>("Particles/ItemClickedParticle"));
            itemClickParticle.SetActive(false);
        }

        itemClickParticle.SetActive(false);
        itemClickParticle.SetActive(true);
    }

    public void OnScrollRect(Vector2 v2)
    {
        // Distances are in normalized scroll units. A move below 0.01 stops the looping scroll
        // sound, while a larger one starts it unless a capture is running.
        if (Vector2.Distance(v2, lastPos) < 0.01f) {
            AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/Scroll 02");
        } else {
            if (!isCapturing) {
                AudioManager.Instance.PlayMusic("Sounds/SoundEffects/Scroll 02", 1f, true);
            }
        }
        lastPos = v2;
        if (selectedItem != null)
        {
            if (FullVisible(selectedItem, scrollRect))
            {
                selectedItem.Find("ItemSelectedParticles").gameObject.SetActive(true);
            }
            else
            {
                selectedItem.Find("ItemSelectedParticles").gameObject.SetActive(false);
            }
        }

        Transform tran = null;
        int count = itemsParent.childCount;
        // Only fully visible items keep an interactable Toggle, matching the visibility check in
        // OnClickItem. Every bar item therefore needs a Toggle component.
        for (int i = 0; i < count; ++i)
        {
            tran = itemsParent.GetChild(i);
            if (FullVisible(tran, scrollRect))
            {
                tran.GetComponent<Toggle>().interactable = true;
            }
            else
            {
                tran.GetComponent<Toggle>().interactable = false;
            }
        }
    }

    public void OnShowBoxBtn()
    {
        showAll = true;
        animator1.SetTrigger("showAll");
        Transform box1 = transform.Find("box1");
        Transform box = transform.Find("box");
        // Both boxes are shifted 200 world units down before the "showAll" animation, and they are
        // activated 0.05 seconds later.
        Vector3 pos = box1.position;
        pos.y -= 200;
        box1.position = pos;

        pos = box.position;
        pos.y -= 200;
        box.position = pos;

        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open");
        ScheduleManager.Schedule(() =>
        {
            box1.gameObject.SetActive(true);
            box.gameObject.SetActive(true);

            showBoxBtn.gameObject.SetActive(false);
        }, 0.05f, false);
    }

    /// <summary>
    /// Fires "hideAll". The show-box button appears after 0.5 seconds, and the item bar scrolls
    /// left after one second.
    /// </summary>
    public void OnHideBoxBtn()
    {
        showAll = false;
        UIManager.instance.LockScreen(1f);
        animator1.SetTrigger("hideAll");
        Transform box1 = transform.Find("box1");
        Transform box = transform.Find("box");
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_close");
        ScheduleManager.Schedule(() =>
        {
            box1.gameObject.SetActive(true);
            box.gameObject.SetActive(true);
        }, 0.05f, false);

        ScheduleManager.Schedule(() =>
        {
            showBoxBtn.gameObject.SetActive(true);
        }, 0.5f, false);

        ScheduleManager.Schedule(() =>
        {
            ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 1.0f, false);
    }

    IEnumerator TakePhoto()
    {
        isCapturing = true;
        UIManager.instance.LockScreen(ConstDefine.LOCK_SCREEN_TIME_TAKE_PHOTO);
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");

        //开始倒计时动画
        Transform animTransform = transform.Find("CountDownCommon");
        animTransform.gameObject.SetActive(true);
        AudioManager.Instance.PlayMusic("Sounds/SoundEffects/Countdown_ok", 1f);

        //隐藏所有界面
        animator1.SetTrigger("hideAll");
        animator2.SetTrigger("hide");
        menuObj.SetActive(false);
        
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_close");

        // The countdown runs for 6 minus 2.5, which is 3.5 seconds, before the shot.
        float photoAnimTime = 2.5f;
        yield return new WaitForSeconds(6f - photoAnimTime);

        //关动画
        animTransform.gameObject.SetActive(false);
        AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/Countdown_ok");

        //开始截屏
        Transform photo = transform.Find("PhotoBox");
        photo.gameObject.SetActive(true);
        animator1.SetTrigger("takePhoto");
        RestoreShowAndHideBtns();
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open");

        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/camera_shutter");
        // The shutter overlay is shown for half a second and hidden before the screen is read, so
        // it is not in the photo.
        captureShot.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        captureShot.SetActive(false);

        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float planeDistance = canvas.planeDistance;
        canvas.planeDistance = 10000;

        // Reading screen pixels has to wait until the frame has finished rendering, so Capture
        // runs after this yield with the canvas pushed far away.
        yield return new WaitForEndOfFrame();
        Texture2D texture = Capture();

        canvas.planeDistance = planeDistance;
        useCameraLight(true);

        GameData.instance.capturedTexture = texture;
        Rect rect = new Rect(0, 0, texture.width, texture.height);
        // The photo is kept in GameData, shown on PhotoBox through overrideSprite, and saved as a
        // JPG at quality 90.
        Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));
        Image image = photo.GetComponent<Image>();
        image.overrideSprite = sprite;

        byte[] m_bytes = texture.EncodeToJPG(90);
        string savedPath = SaveToLocal(m_bytes);
        Debug.Log("Write to " + savedPath);

        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open");

        // Marks the capture as a still before the decoration scene opens.
        GameData.instance.isCapturedVideo = false;
        UIManager.OpenPhotoDecorationScene(0f, true);
        isCapturing = false;
    }

    /// <summary>
    /// Reads the getCaptureRect area from the current render target. It must run after the end of a
    /// frame, and RGB24 drops the alpha channel.
    /// </summary>
    private Texture2D Capture()
    {
        Rect rect = getCaptureRect();
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0, false);
        screenShot.Apply();
        return screenShot;
    }

    /// <summary>
    /// Writes nothing and returns null for null or empty bytes. Otherwise File.WriteAllBytes
    /// replaces whatever is at the GameData photo path.
    /// </summary>
    string SaveToLocal(byte[] bytes)
    {
        if (bytes != null && bytes.Length > 0)
        {
            string m_path = GameData.instance.getPhotoSavePath();
            File.WriteAllBytes(m_path, bytes);
            return m_path;
        }
        return null;
    }

    /// <summary>
    /// Acts only while makeup is applied. It stops the looping warning beep started by
    /// UrgeUserFace, plays the wand sound and moves the face frame out.
    /// </summary>
    public void RecognisedFace()
    {
        if (isMakeUp) {
            ShowItemClickParticle();
            AudioManager.Instance.StopMusicByPath("Sounds/SoundEffects/electronic-warning-signal-with-pulsing-low-beep");
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Magic Wand_mp3");
            animator3.SetTrigger("out");
        }
    }

    /// <summary>
    /// Acts only while makeup is applied. It loops the warning beep and shows the face frame,
    /// playing its "in" animation.
    /// </summary>
    public void UrgeUserFace()
    {
        if (isMakeUp) {
            AudioManager.Instance.PlayMusic("Sounds/SoundEffects/electronic-warning-signal-with-pulsing-low-beep", 1.0f, true);
            animator3.SetTrigger("in");
            faceFrame.gameObject.SetActive(true);
        }
    }
}
