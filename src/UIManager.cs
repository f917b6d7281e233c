/*
 * A persistent singleton that opens scenes directly or through a "Loading" scene, instantiates
 * store and popup prefabs under a given canvas, and blocks UI input by toggling the EventSystem.
 * The instance getter creates a GameObject carrying the component when none exists. The static
 * Open and Show wrappers all route through instance, so callers need no reference to the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	private static UIManager _instance=null;
	private AsyncOperation loadSceneOp;

	private static GameObject shoppingPrefab = null;
	private static GameObject miniStorePrefab = null;
	private static GameObject mainStorePrefab = null;
	private static GameObject popupPrefab = null;

	/// <summary>
	/// Because AddComponent runs Awake at once, a manager created by the getter still sees true in
	/// Awake and is kept across loads. The flag is cleared only afterwards.
	/// </summary>
	private bool isAwakeInit = true;
	
	public static UIManager instance
	{
		get
		{
			if (_instance==null)
			{
				GameObject gameObject=new GameObject{name="UIManager"};
				_instance=gameObject.AddComponent<UIManager>();
				_instance.isAwakeInit = false;
			}
			return _instance;
		}
	}
	
	private void Awake()
	{
		if (isAwakeInit)
		{
			DontDestroyOnLoad(gameObject);
			_instance = this;
		}
	}

	/// <summary>
	/// The coroutine runs on the manager, which survives scene loads, so a delayed load still fires
	/// after the calling scene is gone.
	/// </summary>
	void OpenScene(string sceneName, float delayTime = 0, bool syncOpen = false)
	{
		StartCoroutine(OpenSceneCoroutine(sceneName, delayTime, syncOpen));
	}
	
	IEnumerator OpenSceneCoroutine(string sceneName, float delayTime, bool syncOpen = false)
	{
		if (string.IsNullOrEmpty(sceneName))
		{
			// yield return 0 only waits one frame, so an empty name does not end the coroutine,
			// and it continues to the wait and load.
			yield return 0;
		}
		yield return new WaitForSeconds(delayTime);
		if (syncOpen)
		{
			// The sync path loads the target immediately, records it as an analytics user property
			// and re-enables input.
			SceneManager.LoadScene(sceneName);
			if (!string.IsNullOrEmpty(sceneName))
			{
				PluginManager.Instance.analyticsPlugin.SetUserProperty("level", sceneName.ToLower());
			}
			instance.UnlockScreen();
		}
		else
		{
			// The async path passes the target through the static Loading.nextScene and registers
			// a callback that resets it to empty.
			Loading.nextScene = sceneName;
			Loading.loadingCallback = () => { Loading.nextScene = string.Empty; };
			SceneManager.LoadScene("Loading");
			yield return 0;
		}
	}

	public static void OpenHomeScene(float delayTime = 0, bool syncOpen = false, bool playAnimation = false)
	{
		Home.playAnimation = playAnimation;
		instance.OpenScene("Home", delayTime, syncOpen);
	}
	
	public static void OpenNewFaceFilterScene(float delayTime = 0, bool syncOpen = false)
	{
		instance.OpenScene("NewFaceFilterScene", delayTime, syncOpen);
	}
	
	public static void OpenFaceSelectScene(float delayTime = 0, bool syncOpen = false)
	{
		instance.OpenScene("FaceSelectScene", delayTime, syncOpen);
	}

	public static void OpenPhotoDecorationScene(float delayTime = 0, bool syncOpen = false)
	{
		instance.OpenScene("PhotoDecoration", delayTime, syncOpen);
	}
	
	public static void OpenTakingPhotoOfBuildinEffects(float delayTime = 0, bool syncOpen = false)
	{
		instance.OpenScene("BuildInEffectScene", delayTime, syncOpen);
	}
	
	public static void OpenTakingPhotoOfDIY(float delayTime = 0, bool syncOpen = false)
    {
	    instance.OpenScene("DIYEffectScene", delayTime, syncOpen);
    }
	
	/// <summary>
	/// OpenSupriseScene and OpenSupriseNoticeScene load the same scene and differ only in the value
	/// this flag holds.
	/// </summary>
	public static bool openSupriseSceneWithNotice = true;
	public static void OpenSupriseScene(float delayTime = 0, bool syncOpen = false)
	{
		openSupriseSceneWithNotice = false;
		instance.OpenScene("SupriseScene", delayTime, syncOpen);
	}
	
	public static void OpenSuprisePreviewScene(float delayTime = 0, bool syncOpen = false)
	{
		instance.OpenScene("SuprisePreviewScene", delayTime, syncOpen);
	}
	
	public static void OpenSupriseEditScene(float delayTime = 0, bool syncOpen = false)
	{
		instance.OpenScene("SupriseEditScene", delayTime, syncOpen);
	}
	
	public static void OpenSupriseNoticeScene(float delayTime = 0, bool syncOpen = false)
	{
		openSupriseSceneWithNotice = true;
		instance.OpenScene("SupriseScene", delayTime, syncOpen);
	}
	
	/// <summary>
	/// The three Show*UI methods share one pattern. A null canvas does nothing, and the prefab is
	/// loaded once into a static cache. The new instance is parented to the canvas with its local
	/// scale reset to one, and the component is added only if the prefab lacks it.
	/// </summary>
	public static void ShowShoppingUI(Transform canvas)
	{
		if (canvas != null)
		{
			if (shoppingPrefab == null)
			{
				shoppingPrefab = Resources.Load<GameObject>("Prefabs/Store");
			}
			var go = Instantiate(shoppingPrefab);
			go.transform.SetParent(canvas);
			go.transform.localScale = Vector3.one;
			var shoppingUI = go.GetComponent<ShoppingUI>();
			if (shoppingUI == null)
			{
				go.AddComponent<ShoppingUI>();
			}
		}
	}
	
	public static void ShowMiniStoreUI(Transform canvas)
	{
		if (canvas != null)
		{
			if (miniStorePrefab == null)
			{
				miniStorePrefab = Resources.Load<GameObject>("Prefabs/MiniStore");
			}
			var go = Instantiate(miniStorePrefab);
			go.transform.SetParent(canvas);
			go.transform.localScale = Vector3.one;
			var miniStoreUI = go.GetComponent<MiniStoreUI>();
			if (miniStoreUI == null)
			{
				go.AddComponent<MiniStoreUI>();
			}
		}
	}
	
	public static void ShowMainStoreUI(Transform canvas)
	{
		if (canvas != null)
		{
			if (mainStorePrefab == null)
			{
				mainStorePrefab = Resources.Load<GameObject>("Prefabs/MainStore");
			}
			var go = Instantiate(mainStorePrefab);
			go.transform.SetParent(canvas);
			go.transform.localScale = Vector3.one;
			var mainStoreUI = go.GetComponent<MainStoreUI>();
			if (mainStoreUI == null)
			{
				go.AddComponent<MainStoreUI>();
			}
		}
	}
	
	static void ShowPopUp(Transform canvas, PopupType type)
	{
		if(canvas != null)
		{
			if (popupPrefab == null)
			{
				popupPrefab = Resources.Load<GameObject>("Prefabs/PopupCommon");
			}
			// The static type is set before Instantiate, so it already holds the chosen type when
			// the popup instance is created.
			TakePhotoPopUp.type = type;
			var go = Instantiate(popupPrefab);
			go.transform.SetParent(canvas);
			go.transform.localScale = Vector3.one;
			var popUp = go.GetComponent<TakePhotoPopUp>();
			if(popUp == null)
			{
				go.AddComponent<TakePhotoPopUp>();
			}
		}
	}
	
	public static void ShowDiyPopUp(Transform canvas)
	{
		ShowPopUp(canvas, PopupType.eDIY);
	}
	
	public static void ShowBuildInPopUp(Transform canvas)
	{
		ShowPopUp(canvas, PopupType.eBuildIn);
	}
	
	/// <summary>
	/// An unlockTime at or below 0, including the default -1, keeps input disabled until
	/// UnlockScreen is called.
	/// </summary>
	public void LockScreen(float unlockTime = -1)
	{
		StartCoroutine(LockScreenCoroutine(unlockTime));
	}

	public void UnlockScreen()
	{
		StartCoroutine(UnlockScreenCoroutine(0));
	}

	public IEnumerator LockScreenCoroutine(float unlockTime)
	{
		// Because of this short wait, the disable happens slightly after the call. GameObject.Find
		// needs an active object named "EventSystem", or the lookup below gets null.
		yield return new WaitForSeconds(.01f);
		GameObject go = GameObject.Find("EventSystem");
		UnityEngine.EventSystems.EventSystem eventSystem = go.GetComponent<UnityEngine.EventSystems.EventSystem>();
		eventSystem.enabled = false;
		if(unlockTime > 0)
		{
			StartCoroutine(UnlockScreenCoroutine(unlockTime));
		}
	}

	public IEnumerator UnlockScreenCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		GameObject go = GameObject.Find("EventSystem");
		UnityEngine.EventSystems.EventSystem eventSystem = go.GetComponent<UnityEngine.EventSystems.EventSystem>();
		eventSystem.enabled = false;
		eventSystem.enabled = true;
	}
	
	public static void DestroyChildren(Transform transform)
	{
		Transform child = null;
		int childCount = transform.childCount;
		// childCount is read once up front, and Destroy is deferred to the end of the frame, so
		// GetChild(i) still sees every child during the loop.
		for (int i = 0; i < childCount; i ++)
		{
			child = transform.GetChild(i);
			Destroy(child.gameObject);
		}
	}
}
