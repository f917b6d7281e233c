/*
 * Gift box popup over the surprise scene. After a one-second intro, three shake callbacks open the
 * box; off mobile, a tap also opens it. Opening schedules a second handleUserInput call 5 s later,
 * and Update counts time down meanwhile. That second call plays the card fly-out, unlocks the
 * current surprise index, tells SupriseUI and advances the stored index. Seven seconds later
 * Update hides the popup, gives input back to the main canvas and sends onSurpriseCardOver.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using Spine.Unity;
using Spine;
using DG.Tweening;



 /// <summary>
 /// Gift box popup. openState holds the state: 0 waiting, 1 box opening (time counts down from 3), 2 card
 /// flown out (time reset to 7), 3 popup closed.
 /// </summary>
 public class SupriseNoticeUI : MonoBehaviour
{
    public MeasureShaking measureShaking;
    public GameObject spineBoxObj;
    public GameObject closeBtnObj;
    /// <summary>
    /// Counts shake callbacks. The third one opens the box.
    /// </summary>
    private int shakeTimes;
    private int openState = 0;
    /// <summary>
    /// Counts down only while openState is 1 or 2, starting from 3 and reset to 7 when the card
    /// flies out.
    /// </summary>
    private float time = 3;
    /// <summary>
    /// These two flags make each Spine animation play only once, even if its method is called
    /// again.
    /// </summary>
    private bool boxOpened = false;
    private bool cardFlyed = false;

	void Start () {
        // When the scene is opened without the notice, the popup canvas is hidden at once and the
        // main canvas accepts input again.
        if (!UIManager.openSupriseSceneWithNotice) {
            GameObject popupCanvasObj = transform.parent.gameObject;
            popupCanvasObj.SetActive(false);

            Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
            canvas.GetComponent<CanvasGroup>().interactable = true;
            canvas.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    	
    	AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/The Jungle"), true);
        AudioManager.Instance.PlayMusic("Sounds/VoiceOver/"+27, 1.0f, false, false);

        spineBoxObj.SetActive(true);
        SkeletonAnimation skeletonAnim = spineBoxObj.GetComponent<SkeletonAnimation>();
        Spine.AnimationState spineAnimationState = skeletonAnim.state;
        spineAnimationState.SetAnimation(0, "standby1", false);
        // The shake handler is attached only after the one-second standby1 intro, so shakes during
        // the intro are not counted.
        ScheduleManager.Schedule(() => {
            spineAnimationState.SetAnimation(0, "standby2", true);
            measureShaking.OnShake = OnShake;
        }, 1.0f);
    }

    public void OnCloseBtn() {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_finger_choose", 1.0f, 0.0f);
        UIManager.OpenTakingPhotoOfDIY();
    }

    public void OnTmpGoBtn() {
        UIManager.OpenSupriseScene();
    }

    /// <summary>
    /// The handler is removed after the third shake, so later shakes neither count nor reopen the
    /// box.
    /// </summary>
    void OnShake(Transform transform) {
        Debug.Log("OnShake");
        shakeTimes++;
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_sticker_draw", 1.0f, 0.0f);
        if (shakeTimes >= 3) {
            handleUserInput();
            measureShaking.OnShake = null;
        }
    }

	void Update () {
        if(Input.GetMouseButtonUp(0)) {
            // Tapping opens the box only off iOS and Android, and only while openState is 0. On mobile
            // only shaking opens it.
            if (Application.platform != RuntimePlatform.IPhonePlayer &&
                Application.platform != RuntimePlatform.Android &&
                openState <= 0) {
                AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_sticker_draw", 1.0f, 0.0f);
                handleUserInput();
            }
        }

        // Runs once, 7 s after the card flies out. Setting openState to 3 stops it from repeating.
        if (openState == 2 && time <= 0) {
            openState = 3;
            GameObject popupCanvasObj = transform.parent.gameObject;
            popupCanvasObj.SetActive(false);

            Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
            canvas.GetComponent<CanvasGroup>().interactable = true;
            canvas.GetComponent<CanvasGroup>().blocksRaycasts = true;

            GameObject supriseObj = canvas.transform.Find("SupriseUI").gameObject;
            supriseObj.SendMessage("onSurpriseCardOver");
        }

        if (openState == 1 || openState == 2) {
            time -= Time.deltaTime;
        }
    }

    // 打开盒子动画
    private void PlayOpenBoxAnimation() {
        if (boxOpened) {
            return ;
        }
        boxOpened = true;

        spineBoxObj.SetActive(true);

        int index = GameData.instance.getSurpriseIndex();

        SkeletonAnimation skeletonAnim = spineBoxObj.GetComponent<SkeletonAnimation>();
        Spine.AnimationState spineAnimationState = skeletonAnim.state;

        // Swaps the attachment in slot surprise1_0 for the current card's one. For example, index
        // 2 gives surprise1_2.
        string nextAttachmentName = "surprise1_" + index.ToString();
        skeletonAnim.skeleton.SetAttachment("surprise1_0", nextAttachmentName);
        spineAnimationState.SetAnimation(0, "open", false);        
    }

    /// <summary>
    /// State 0 starts opening and schedules this method again after 5 s. By then time has gone from
    /// 3 to about -2, so the scheduled call passes the state 1 check. Calls in state 1 before time
    /// reaches 0, or in states 2 and 3, do nothing.
    /// </summary>
    private void handleUserInput() {
        if (openState == 0) {
            openState = 1;
            PlayOpenBoxAnimation();
            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_open", 1.0f, 0.0f);

            closeBtnObj.SetActive(false);
            ScheduleManager.Schedule(() => {
                handleUserInput();
            }, 5);
        }else if (openState == 1 && time <= 0) {
            openState = 2;
            time = 7;
            PlayCardFlyAnimation();

            int index = GameData.instance.getSurpriseIndex();
            // The card is unlocked and SupriseUI is told before the stored index moves on. For
            // example, index 2 is unlocked and reported, and 3 is stored for the next box.
            GameData.instance.unlockSuprise(index);

            Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();

            GameObject supriseUIObj = canvas.transform.Find("SupriseUI").gameObject;
            supriseUIObj.SendMessage("onSurpriseCardUnlocked", index.ToString());

            GameData.instance.setSurpriseIndex(++index);

            AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Magic Spell", 1.0f, 0.0f);
        }
    }

    /// <summary>
    /// Plays the non-looping frameout animation that sends the card out of the box.
    /// </summary>
    private void PlayCardFlyAnimation() {
        if (cardFlyed) {
            return ;
        }
        cardFlyed = true;

        spineBoxObj.SetActive(true);

        SkeletonAnimation skeletonAnim = spineBoxObj.GetComponent<SkeletonAnimation>();
        Spine.AnimationState spineAnimationState = skeletonAnim.state;
        spineAnimationState.SetAnimation(0, "frameout", false);        
    }
}
