using UnityEngine;

/// <summary>
/// Wrapper over the phone's rate tool, in the pattern of InternalSDKManagerScript: calls reach the
/// phone only on iOS and Android. The store view it opens is announced
/// (willShowStoreProductViewController, dismissedStoreProductViewController) by message to the
/// object named by SetGameObjectNameForRT.
/// </summary>
public class RateToolScript
{
	static bool onPhone
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	public void SetGameObjectNameForRT (string gameObjectName)
	{
		if (onPhone)
			SSCRateAdapter.getInstance ().setGameObjName (gameObjectName);
	}

	/// <summary>
	/// False off device.
	/// </summary>
	public bool HasRated ()
	{
		if (onPhone)
			return SSCRateAdapter.getInstance ().hasRated ();
		return false;
	}

	/// <summary>
	/// Opens the store's rating page of the app appId; storeUrl, when not empty, is used instead.
	/// </summary>
	public void RateForID (string appId, string storeUrl)
	{
		if (onPhone)
			SSCRateAdapter.getInstance ().rateForID (appId, storeUrl);
	}
}
