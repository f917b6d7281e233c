/*
 * Store panel with a no-ads button: Start runs the StoreUI base Init, and the button calls
 * IapManager.BuyADs, plays a click and locks the screen with 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainStoreUI : StoreUI
{
	private Button noADsBtn;
	private Animator animator;
	private void Awake ()
	{
		noADsBtn = transform.Find ("BtnNoADs").GetComponent<Button> ();
		noADsBtn.onClick.AddListener (OnNoADsBtn);
	}

	private void Start(){
		Init ();
	}

	private void OnNoADsBtn ()
	{
        Debug.Log("099");
        IapManager.instance.BuyADs();
		AudioManager.Instance.PlaySoundEffect ("Sounds/SoundEffects/Click");
        UIManager.instance.LockScreen(2);
	}
}
