/*
 * A small store panel built on StoreUI, with two buttons wired in Awake. The main-shop button
 * animates the panel out and, after half a second, replaces it with a MainStore prefab instance
 * under the same parent. The free button requests a reward ad and closes the panel only when that
 * call reports success. Both buttons lock screen input for a while.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniStoreUI : StoreUI
{
	Button mainShopBtn;
	Button getitFreeBtn;

	/// <summary>
	/// This static cache means the prefab is loaded at most once per run and shared by every
	/// MiniStoreUI.
	/// </summary>
	private static GameObject mainStorePrefab = null;

	void Awake()
	{
		mainShopBtn = transform.Find("BtnMainShop").GetComponent<Button>();
		getitFreeBtn = transform.Find("BtnGetitFree").GetComponent<Button>();
		
		mainShopBtn.onClick.AddListener(OnMainShopBtn);
		getitFreeBtn.onClick.AddListener(OnGetitFreeBtn);
	} 
	
	void Start () {
		Init();
		panelAnimator.SetTrigger("in");
	}

	void OnMainShopBtn() 
    {
	    AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/shop_menu_close");

		panelAnimator.SetTrigger("out");
		
		ScheduleManager.Schedule(()=>
		{
			UIManager.instance.LockScreen(0.5f);

			if (mainStorePrefab == null)
			{
				mainStorePrefab = Resources.Load<GameObject>("Prefabs/MainStore");
			}
			var go = Instantiate(mainStorePrefab);
			go.transform.SetParent(transform.parent);
			go.transform.localScale = Vector3.one;
			var mainStoreUI = go.GetComponent<MainStoreUI>();
			if (mainStoreUI == null)
			{
				go.AddComponent<MainStoreUI>();
			}

			DragAndScale.usefull = true;
			Destroy(gameObject);
		}, 0.5f);

		// This 2 s lock starts at the click and the 0.5 s lock starts inside the callback. Each
		// unlock re-enables the EventSystem, so input returns at about 1 s, when the later,
		// shorter lock expires first.
		UIManager.instance.LockScreen(2f);
    }
	
	void OnGetitFreeBtn() 
	{
		AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
		
        bool success = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null);
        if (success)  
        {
	        DragAndScale.usefull = true;
	        gameObject.transform.parent = null;
	        Destroy(gameObject);
        }

        // This records whether the ad call succeeded, whether or not the panel was closed.
        GameData.instance.showingVideoAds = success;
		UIManager.instance.LockScreen(2f);
	}
}
