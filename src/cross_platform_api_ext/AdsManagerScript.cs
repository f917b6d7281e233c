using UnityEngine;

/// <summary>
/// Wrapper over the phone's ads module, in the pattern of InternalSDKManagerScript: calls reach the
/// phone only on iOS and Android. The phone answers (OnAdsLoaded, OnAdsFailed, OnAdsExpanded,
/// OnAdsCollapsed, OnRewarded) by message to the object named by SetGameObjectName.
/// </summary>
public class AdsManagerScript
{
	static bool onPhone
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	public void SetGameObjectName (string gameObjectName)
	{
		if (onPhone)
			SSCAdsAdapter.getInstance ().setGameObjName (gameObjectName);
	}

	/// <summary>
	/// adType is an AdType code; an ad that is not loaded is not shown.
	/// </summary>
	public void ShowAd (int adType)
	{
		if (onPhone)
			SSCAdsAdapter.getInstance ().showAd (adType);
	}

	public void RemoveAd (int adType)
	{
		if (onPhone)
			SSCAdsAdapter.getInstance ().removeAd (adType);
	}
}
