// Stand-in for the phone's ads module: nothing is loaded until a test reports a load; a loaded ad
// that is shown is reported expanded, then (and rewarded, for a rewarded ad) collapsed.
using System.Collections.Generic;
using UnityEngine;

public class SSCAdsAdapter
{
	/// <summary>The SDK's codes of the banner and the rewarded ad (see the game's AdType).</summary>
	public const int Banner = 2719, Rewarded = 2721;
	/// <summary>How long a full-screen ad stays on screen.</summary>
	public const float AdSeconds = 1f;

	static SSCAdsAdapter instance = new SSCAdsAdapter ();

	static SSCAdsAdapter ()
	{
		Host.Resetting += () => instance = new SSCAdsAdapter ();
	}

	public static SSCAdsAdapter getInstance ()
	{
		return instance;
	}

	string objName;
	readonly HashSet<int> loaded = new HashSet<int> (), shown = new HashSet<int> (), removed = new HashSet<int> ();

	/// <summary>
	/// A test's call: the ad network has loaded an ad of this type (unless the type was removed).
	/// </summary>
	public static void ReportLoad (int adType)
	{
		if (instance.removed.Contains (adType))
			return;
		instance.loaded.Add (adType);
		Phone.Answer (instance.objName, "OnAdsLoaded", Json (adType));
	}

	static string Json (int adType)
	{
		return "{\"ad_type\":" + adType + "}";
	}

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}

	/// <summary>
	/// A banner stays expanded until it is removed.
	/// </summary>
	public void showAd (int adType)
	{
		Debug.Log ("Ads: show " + adType + (loaded.Contains (adType) ? "" : " (not loaded)"));
		if (!loaded.Remove (adType))
			return;
		Phone.Answer (objName, "OnAdsExpanded", Json (adType));
		if (adType == Banner) {
			shown.Add (adType);
			return;
		}
		if (adType == Rewarded)
			Phone.Answer (objName, "OnRewarded", "{\"ad_type\":" + adType + ",\"item_name\":\"Reward\",\"amount\":1,\"isskipped\":0}", AdSeconds);
		Phone.Answer (objName, "OnAdsCollapsed", Json (adType), AdSeconds);
	}

	/// <summary>
	/// The type is no longer loaded or shown: a banner on screen collapses.
	/// </summary>
	public void removeAd (int adType)
	{
		Debug.Log ("Ads: remove " + adType);
		removed.Add (adType);
		loaded.Remove (adType);
		if (shown.Remove (adType))
			Phone.Answer (objName, "OnAdsCollapsed", Json (adType));
	}

	/// <summary>
	/// For tests: whether the game has removed this ad type.
	/// </summary>
	public static bool IsRemoved (int adType)
	{
		return instance.removed.Contains (adType);
	}
}
