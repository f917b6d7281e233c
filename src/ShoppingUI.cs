using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The store panel ("Prefabs/Store") Home's shop button opens: its buttons buy everything, the
/// decorations or no-ads, restore the purchases, and close the panel after its "out" animation.
/// </summary>
public class ShoppingUI : StoreUI
{
	void Awake ()
	{
		AddBtn ("BtnAll", () => IapManager.instance.BuyAll ());
		AddBtn ("BtnItems", () => IapManager.instance.BuyItems ());
		AddBtn ("BtnNoADs", () => IapManager.instance.BuyADs ());
		AddBtn ("BtnRestore", () => IapManager.instance.Restore ());
		transform.Find ("BtnClose").GetComponent<Button> ().onClick.AddListener (OnCloseBtn);
	}

	void Start ()
	{
		Init ();
		panelAnimator.SetTrigger ("in");
	}

	void AddBtn (string path, UnityAction action)
	{
		transform.Find (path).GetComponent<Button> ().onClick.AddListener (() => {
			AudioManager.Instance.PlaySoundEffect ("Sounds/SoundEffects/Click");
			action ();
		});
	}

	void OnCloseBtn ()
	{
		AudioManager.Instance.PlaySoundEffect ("Sounds/SoundEffects/shop_menu_close");
		panelAnimator.SetTrigger ("out");
		Destroy (gameObject, 0.5f);
	}
}
