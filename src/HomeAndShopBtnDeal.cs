/*
 * Wires the menu's home and shop buttons. Both play a click sound; home then reopens the home
 * scene with 0.5 and two false flags, and shop opens the main store under parentTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeAndShopBtnDeal : MonoBehaviour
{
	private Button homeBtn;
	private Button shopBtn;

	public Transform parentTransform;
	void Awake ()
	{
		homeBtn = transform.Find ("Menu/btn_home").GetComponent<Button> ();
		shopBtn = transform.Find ("Menu/btn_shop").GetComponent<Button> ();

		homeBtn.onClick.AddListener (OnHomeBtn);
		shopBtn.onClick.AddListener (OnShopBtn);
	}

	private void OnHomeBtn ()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
		UIManager.OpenHomeScene (0.5f,false,false);
	}

	private void OnShopBtn ()
	{
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
		UIManager.ShowMainStoreUI (parentTransform);
	}


}
