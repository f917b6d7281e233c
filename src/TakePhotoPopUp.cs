/*
 * Shows a take-photo popup with Go and Later buttons, whose text and icon are picked in Awake from
 * the static type, so type must be set before the popup is created. Drag-and-scale is off while
 * the popup is open. Go plays the out animation and opens the taking-photo scene for built-in
 * looks or the photo decoration scene for DIY, turning drag-and-scale back on only on the DIY
 * path. Later plays the same animation and, after 1.5 seconds, turns drag-and-scale back on and
 * destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TakePhotoPopUp : MonoBehaviour {
    
    private Animator animator;
    private Button goBtn;
    private Button latterBtn;

    const string goBtnPath = "PopupBox/BtnGo";
    const string latterBtnPath = "PopupBox/BtnLatter";

    /// <summary>
    /// Static, so the last value set applies to every later popup; a value that is neither eDIY nor
    /// eBuildIn leaves the texts and icons as they are in the scene.
    /// </summary>
    public static PopupType type = PopupType.eDIY;

    void Awake()
    {
        animator = GetComponent<Animator>();

        goBtn = transform.Find(goBtnPath).GetComponent<Button>();
        latterBtn = transform.Find(latterBtnPath).GetComponent<Button>();
        goBtn.onClick.AddListener(OnGoBtn);
        latterBtn.onClick.AddListener(OnLatterBtn);

        if(type == PopupType.eDIY)
        {
            transform.Find("PopupBox/TextBuildIn").gameObject.SetActive(false);
            transform.Find("PopupBox/TextDIYLook").gameObject.SetActive(true);
            transform.Find ("PopupBox/BuildInIcon").gameObject.SetActive (false);
            transform.Find ("PopupBox/DiyIcon").gameObject.SetActive (true);
        }
        else if(type == PopupType.eBuildIn)
        {
            transform.Find("PopupBox/TextBuildIn").gameObject.SetActive(true);
            transform.Find("PopupBox/TextDIYLook").gameObject.SetActive(false);
            transform.Find ("PopupBox/BuildInIcon").gameObject.SetActive (true);
            transform.Find ("PopupBox/DiyIcon").gameObject.SetActive (false);
        }

        DragAndScale.usefull = false;
    }

    private void OnGoBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_close");

        animator.SetTrigger("out");
        
        if (type == PopupType.eBuildIn)
        {
            UIManager.OpenTakingPhotoOfDIY(1f);
        } else if(type == PopupType.eDIY) {
			DragAndScale.usefull = true;
			UIManager.OpenPhotoDecorationScene(0f, true);
		}

        
    }

    private void OnLatterBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/pop_up_close");
        
        animator.SetTrigger("out");
        ScheduleManager.Schedule(delegate {
            
            DragAndScale.usefull = true;
            
			Destroy(gameObject);

		}, 1.5f);
    }

}
