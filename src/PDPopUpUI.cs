/*
 * Wires the popup's Home and Go buttons, found under PopupBox, in Start; each click plays the
 * button sound and then opens either the home scene or the photo scene for built-in effects
 * through UIManager.
 */
using UnityEngine;

public class PDPopUpUI : MonoBehaviour {

    private UnityEngine.UI.Button homeBtn;
    private UnityEngine.UI.Button goBtn;
    
	// Use this for initialization
	void Start () {
        homeBtn = transform.Find("PopupBox/BtnHome").GetComponent<UnityEngine.UI.Button>();
        goBtn = transform.Find("PopupBox/BtnGo").GetComponent<UnityEngine.UI.Button>();
        homeBtn.onClick.AddListener(OnHomeBtn);
        goBtn.onClick.AddListener(OnGoBtn);
	}



    private void OnHomeBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        UIManager.OpenHomeScene();
    }

    private void OnGoBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        UIManager.OpenTakingPhotoOfBuildinEffects();
    }
}
