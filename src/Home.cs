/*
 * Runs the home screen: Awake finds its buttons and panels by path, hides the home menu, starts
 * the model's intro animation and queues timed intro events through ScheduleManager, while Start
 * launches a coroutine that fetches and extracts a face-landmark data file into
 * persistentDataPath. downloadWWW is shared state: the coroutine sets it, Update copies its
 * progress onto the bar, and scheduled checks show the progress overlay while it is under 0.9. The
 * filter and photo buttons only record goScene and request permissions, and onPermissionGranted
 * then opens the chosen scene. OnEndAnimation skips the intro until the particle event clears
 * canEndAnimation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;

public class Home : MonoBehaviour, IPermissionInterface
{
    /// <summary>
    /// Static, so the value carries across loads of this scene; when false, Awake jumps straight to
    /// the end of the intro.
    /// </summary>
    public static bool playAnimation = true;
    /// <summary>
    /// Delays passed to ScheduleManager.Schedule in Awake; homeAniTime also limits skipping,
    /// because canEndAnimation turns false at homeAniTime + 1.
    /// </summary>
    public float homeAniTime = 12;
    public float particleTime0 = 3;
    public float particleTime1 = 2;
    public float particleTime2 = 4;
    public float voiceOverTime = 9;
    public float btnsAniTime = 11;

    private Button filterBtn;
    private Button photoDecorationBtn;
    private Button shoppingBtn;
    private Button rateUsBtn;
    private Button closeRateUsBtn;
    private Button closeNetworkBtn;
    private Button okRateUsBtn;
    private Button closeQuitGameBtn;
    private Button okQuitGameBtn;
    private Button privacyPolicyButton;

    private Transform rateUsPanel;
    private Animator rateUsAnim;

    private Transform quitGamePanel;

    private Animator photoBtnAnim;
    private Animator diyBtnAnim;

    private Animator modelAnimator;
    private Transform home;

    private Button returnToEndBtn;

    /// <summary>
    /// Stays true until the logo particle event fires; after that OnEndAnimation does nothing.
    /// </summary>
    private bool canEndAnimation = true;

    private Transform popupCanvas;

    public GameObject downloadCanvas;
    public GameObject progressObj;
    public Scrollbar progressbar;
    public GameObject noInternetDialog;
    /// <summary>
    /// Set by the download coroutine and read by Update and the scheduled checks; it stays null
    /// when no download starts, so those readers skip it when the zip is already complete.
    /// </summary>
    private WWW downloadWWW;

    public GameObject spineObj;
    private static bool firstIn = true;

    /// <summary>
    /// 1 opens the DIY photo scene and 2 the decoration scene once permission is granted; 0, the
    /// default, opens nothing.
    /// </summary>
    private int goScene;

    private void Awake()
    {
        filterBtn = transform.Find("home/FilterBtnAnim/btn_special effects").GetComponent<Button>();
        photoDecorationBtn = transform.Find("home/PhotoDecorationBtnAnim/btn_photo_album").GetComponent<Button>();
        shoppingBtn = transform.Find("home/ShopBtn").GetComponent<Button>();
        rateUsBtn = transform.Find("home/BtnRateUs").GetComponent<Button>();
        closeRateUsBtn = transform.Find("popupCanvas/RateUsView/BtnClose").GetComponent<Button>();
		closeNetworkBtn = transform.Find("downloadCanvas/NoNetworkView/BtnClose").GetComponent<Button>();
        okRateUsBtn = transform.Find("popupCanvas/RateUsView/BtnOk").GetComponent<Button>();
        closeQuitGameBtn = transform.Find("popupCanvas/QuitGameView/BtnClose").GetComponent<Button>();
        okQuitGameBtn = transform.Find("popupCanvas/QuitGameView/BtnOk").GetComponent<Button>();

        rateUsPanel = transform.Find("popupCanvas/RateUsView");
        // The rate panel starts hidden; the quit panel keeps whatever state the scene gives it.
        rateUsPanel.gameObject.SetActive(false);
        rateUsAnim = rateUsPanel.GetComponent<Animator>();
        quitGamePanel = transform.Find("popupCanvas/QuitGameView");
		popupCanvas = transform.Find("popupCanvas");
        privacyPolicyButton = transform.Find("home/BtnP").GetComponent<Button>();

        filterBtn.onClick.AddListener(OnFilterBtn);
        photoDecorationBtn.onClick.AddListener(OnPhotoDecorationBtn);
        shoppingBtn.onClick.AddListener(OnShoppingBtn);
        rateUsBtn.onClick.AddListener(OnRateUsBtn);
        closeRateUsBtn.onClick.AddListener(OnCloseRateUsPanelBtn);
		closeNetworkBtn.onClick.AddListener(OnCloseNetworkPanelBtn);
        okRateUsBtn.onClick.AddListener(OnOkRateUsPanelBtn);
        closeQuitGameBtn.onClick.AddListener(OnCloseQuitGamePanelBtn);
        okQuitGameBtn.onClick.AddListener(OnOkQuitGamePanelBtn);

        photoBtnAnim = transform.Find("home/PhotoDecorationBtnAnim/btn_photo_album").GetComponent<Animator>();
        diyBtnAnim = transform.Find("home/FilterBtnAnim/btn_special effects").GetComponent<Animator>();


        home = transform.Find("home");
        modelAnimator = transform.Find("model").GetComponent<Animator>();
        // The home menu starts hidden while the model plays its "home" intro.
        home.gameObject.SetActive(false);
        modelAnimator.SetTrigger("home");

        returnToEndBtn = transform.Find("ReturnToEndBtn").GetComponent<Button>();
        returnToEndBtn.onClick.AddListener(OnEndAnimation);

        privacyPolicyButton.onClick.AddListener(onPrivacyPolicyBtn);

        spineObj.SetActive(true);
        Spine.Unity.SkeletonAnimation skeletonAnimation = spineObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        Debug.Log("skeletonAnimation: " + skeletonAnimation);
        Spine.AnimationState spineAnimationState = skeletonAnimation.state;
        Debug.Log("spineAnimationState: " + spineAnimationState);

        // request the runtime permissions
        ScheduleManager.Schedule(() =>
        {
            // At homeAniTime permissions are requested while goScene is still 0, so a grant here
            // opens no scene.
            RuntimePermissionScript.getInstance().setGameObjectName("Canvas");
            RuntimePermissionScript.getInstance().requestRuntimePermissions(1, 4);
        }, homeAniTime, false);

        ScheduleManager.Schedule(() =>
        {
            // One unit after homeAniTime the logo particles spawn and skipping is locked out from
            // then on.
            GameObject particles = Resources.Load<GameObject>("Particles/LogocollisionParticle");
            GameObject.Instantiate(particles);
            canEndAnimation = false;
        }, homeAniTime + 1, false);
        ScheduleManager.Schedule(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Magic Spell");
        }, particleTime0, false);

        ScheduleManager.Schedule(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Magic Spell");
        }, particleTime1, false);

        ScheduleManager.Schedule(() =>
        {
        }, particleTime2, false);

        ScheduleManager.Schedule(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Sounds/VoiceOver/1");
        }, voiceOverTime, false);

        ScheduleManager.Schedule(() =>
        {
            // At btnsAniTime + 2 the progress overlay is shown only while a download exists and is
            // below 0.9, and an interstitial is shown unless CheckADRights returns true.
            if (downloadWWW != null && downloadWWW.progress < 0.9f)
            {
                progressObj.SetActive(true);
				downloadCanvas.SetActive (true);
            }
            if(!IapManager.instance.CheckADRights())
            {
                PluginManager.Instance.adsPlugin.ShowAd((int)AdType.AdTypeInterstitialAds);
            }
        }, btnsAniTime + 2, false);

        ScheduleManager.Schedule(() =>
        {
        }, btnsAniTime - 0.5f, false);

        AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/The Jungle"),true);

        // Skipping happens after every schedule above is queued, so the UnScheduleAll in
        // OnEndAnimation cancels them.
        if (!playAnimation)
        {
            OnEndAnimation();
        }

    }

    private void Start()
    {
        if (!firstIn)
        {
        }
        // firstIn is static, so only the first Start in the process sees it true.
        firstIn = false;
        ModuleManager.Instance.EnterModule("selfie1.0_home", false);
        // The coroutine runs on this object, so destroying the home screen stops a download
        // partway.
        StartCoroutine(download());
    }

    public bool CheckNetWorkConnected(){
		// Only checks that the device reports some network path, not that the server answers.
		if(Application.internetReachability != NetworkReachability.NotReachable){
			return true;
		}
		return false;
	}

    private IEnumerator download()
    {
        // The zip is stored at destPath and extracted into persistentDataPath, where unzipPath is
        // checked afterwards.
        string filename = "shape_predictor_68_face_landmarks.dat";
        string zipfilename = filename + ".zip";
        string unzipPath = Application.persistentDataPath + "/" + filename;
        string srcPath = "http://files.example/" + zipfilename;
        string destPath = Application.persistentDataPath + "/" + zipfilename;
        Debug.Log("Extracting file from: " + srcPath);
        Debug.Log("Extracting to: " + destPath);

        bool needDownload = false;
        // A zip shorter than 72325849 bytes counts as incomplete and is fetched again; for
        // example, a 50,000,000-byte file left by an interrupted run is downloaded again.
        if (File.Exists(destPath))
        {
            FileInfo fileInfo = new FileInfo(destPath);
            Debug.Log("dest size: " + fileInfo.Length);
            if (fileInfo.Length < 72325849)
            {
                needDownload = true;
            }
        }else
        {
            needDownload = true;
        }

        if (needDownload)
        {
			if (CheckNetWorkConnected ()) {
				// A sleepTimeout of -1 keeps the screen awake during the download; the old value
				// is restored after the write.
				int oriSleepTimeout = Screen.sleepTimeout;
				Screen.sleepTimeout = -1;
				Debug.Log ("Start: " + DateTime.Now);
				WWW www = new WWW (srcPath);
				downloadWWW = www;
				// Suspends until the request finishes, while Update reads its progress.
				yield return www;
				Debug.Log ("src size: " + www.bytes.Length);
				if (!Directory.Exists (Path.GetDirectoryName (destPath))) {
					Directory.CreateDirectory (Path.GetDirectoryName (destPath));
				}
				Debug.Log ("Midle: " + DateTime.Now);
				// The whole response is held in memory and written in one call, replacing any
				// partial zip.
				File.WriteAllBytes (destPath, www.bytes);
				if (File.Exists (destPath)) {
					Debug.Log ("copy success: " + destPath);
				} else {
					Debug.Log ("copy failure: " + destPath);
				}
				Debug.Log ("End: " + DateTime.Now);
				Screen.sleepTimeout = oriSleepTimeout;
			} else {
				downloadCanvas.SetActive (true);
				noInternetDialog.SetActive (true);
			}
        }

        // Size is checked again after downloading, so a short response leads to the no-internet
        // dialog instead of an unzip attempt.
        bool canUnzip = true;
        if (File.Exists(destPath))
        {
            FileInfo fileInfo = new FileInfo(destPath);
            Debug.Log("dest size: " + fileInfo.Length);
            if (fileInfo.Length < 72325849)
            {
                canUnzip = false;
            }
        }else
        {
            canUnzip = false;
        }

        if (canUnzip)
        {
            // Extraction is skipped when the extracted file already exists, so later launches only
            // pay the size check.
            if (!File.Exists(unzipPath))
            {
                Debug.Log("Unzip start");
                ZipUtil.Unzip(destPath, Application.persistentDataPath);
                Debug.Log("Unzip end");
            }
        }else
        {
            downloadCanvas.SetActive(true);
            noInternetDialog.SetActive(true);
        }

        // The overlay is hidden only once the extracted file is present; otherwise any dialog
        // shown above stays up.
        if (File.Exists(unzipPath))
        {
            progressObj.SetActive(false);
            downloadCanvas.SetActive(false);
        }
    }

    public void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
    {
    }

    public void ExtractZipFile(byte[] data, string outFolder)
    {
    }

    void Update()
    {
        if (downloadWWW != null)
        {
            progressbar.size = downloadWWW.progress;
        }

        // Escape, which Unity also raises for the Android back key, opens the quit dialog;
        // pressing it again just keeps it open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            showQuitDialog();
        }
    }

    private void GoBuildInEffectScene()
    {
        Debug.Log("GoBuildInEffectScene");
        UIManager.instance.LockScreen();
        // Passes the voice-over clip's length, or 0 if it fails to load, before playing that same
        // clip.
        UIManager.OpenTakingPhotoOfBuildinEffects(AudioHelper.GetAudioTime("Sounds/VoiceOver/VO_Home_1"));
        AudioManager.Instance.PlaySoundEffect("Sounds/VoiceOver/VO_Home_1");
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");

        diyBtnAnim.SetTrigger("Pressed");
    }

    public void OnFilterBtn()
    {
        // Only records the target; the scene opens from onPermissionGranted, and a denial opens
        // nothing.
        goScene = 1;
        RuntimePermissionScript.getInstance().setGameObjectName("Canvas");
        RuntimePermissionScript.getInstance().requestRuntimePermissions(1, 4);
    }

    private void GoDecorationScene()
    {
        Decoration.showCrosspromoAds = true;

        UIManager.instance.LockScreen();
        UIManager.OpenPhotoDecorationScene(AudioHelper.GetAudioTime("Sounds/VoiceOver/VO_Home_2"));
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        AudioManager.Instance.PlaySoundEffect("Sounds/VoiceOver/VO_Home_2");

        photoBtnAnim.SetTrigger("Pressed");
        transform.Find("home/PhotoDecorationBtnAnim/Home_particle").gameObject.SetActive(true);
    }

    public void OnPhotoDecorationBtn()
    {
        goScene = 2;
        RuntimePermissionScript.getInstance().setGameObjectName("Canvas");
        RuntimePermissionScript.getInstance().requestRuntimePermissions(1, 4);
    }

    public void OnShoppingBtn()
    {
		UIManager.ShowShoppingUI (popupCanvas.transform);
    }

    public void OnRateUsBtn()
    {
        // Deactivating first makes the panel enable again even when it is already open, so its
        // opening animation starts over.
        rateUsPanel.gameObject.SetActive(false);
        rateUsPanel.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_open");
    }

    public void OnCloseRateUsPanelBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_close");
        // The exit trigger plays first and the panel is hidden 0.3 later, which leaves time for
        // that animation.
        rateUsAnim.SetTrigger("exit");

		ScheduleManager.Schedule(()=>{
			rateUsPanel.gameObject.SetActive(false);
		},0.3f,false,1.0f);
    }

	public void OnCloseNetworkPanelBtn(){
		AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_close");
		rateUsAnim.SetTrigger("exit");

		// Hides the dialog and quits the application after the same 0.3 delay.
		ScheduleManager.Schedule(()=>{
			noInternetDialog.SetActive(false);
			Application.Quit();
		},0.3f,false,1.0f);
	}

    public void OnOkRateUsPanelBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_close");
        rateUsAnim.SetTrigger("exit");

        ScheduleManager.Schedule(()=>{
            rateUsPanel.gameObject.SetActive(false);
        },0.3f,false,1.0f);
        // The rating request is sent right away, without waiting for the panel to close.
        new RateToolScript().RateForID("YOUR_APP_ID", string.Empty);
    }

    private void OnEndAnimation()
    {
        if (canEndAnimation)
        {
            // Clears the queued intro events, including the permission request, particles,
            // voice-over and ad, then repeats the permission request and queues a shorter progress
            // check here.
            ScheduleManager.UnScheduleAll();
            AudioManager.Instance.PlaySoundEffect("Sounds/VoiceOver/1");
            modelAnimator.SetTrigger("toEnd");
            RuntimePermissionScript.getInstance().setGameObjectName("Canvas");
            RuntimePermissionScript.getInstance().requestRuntimePermissions(1, 4);
            // Stops the home Animator and hides the skip button so it can't be pressed again.
            home.GetComponent<Animator>().enabled = false;
            returnToEndBtn.gameObject.SetActive(false);
            // Half a unit later the progress overlay is shown if a download is still below 0.9,
            // because the btnsAniTime check was cancelled.
            ScheduleManager.Schedule(() =>
            {
                if (downloadWWW != null && downloadWWW.progress < 0.9f)
                {
                    progressObj.SetActive(true);
                    downloadCanvas.SetActive(true);
                }
            }, 0.5f, false);
        }
    }

    private void onPrivacyPolicyBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
        Application.OpenURL("http://www.studio.example/privacy/");
    }

    private void showQuitDialog()
    {
        quitGamePanel.gameObject.SetActive(true);
    }

    private void OnCloseQuitGamePanelBtn()
    {
        quitGamePanel.gameObject.SetActive(false);
    }

    private void OnOkQuitGamePanelBtn()
    {
        // Hides the dialog before PluginManager handles quitting.
        quitGamePanel.gameObject.SetActive(false);
        PluginManager.Instance.QuitGame();
    }

    void OnDestroy()
    {
        // As the camera screen does: none of the intro's schedules runs in the next screen.
        ScheduleManager.UnScheduleAll();
    }

    public void onPermissionGranted(string requestCode)
    {
		Debug.Log ("onPermissionGranted <--------");
        // requestCode is not read; goScene alone picks the destination, and 1 opens the DIY
        // capture with arguments 0 and true.
        if (goScene == 1)
            UIManager.OpenTakingPhotoOfDIY(0, true);
        else if (goScene == 2)
            GoDecorationScene();
    }

    public void onPermissionDenied(string requestCode)
    {
    }
}
