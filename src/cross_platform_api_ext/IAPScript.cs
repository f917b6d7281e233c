using UnityEngine;

/// <summary>
/// Wrapper over the phone's billing, in the pattern of InternalSDKManagerScript: calls reach the
/// phone only on iOS and Android. The phone answers (OnProductRequestBegin, OnPurchaseSuccess,
/// OnPurchaseFailed, OnRestoreQuerySuccess, OnProductRequestEnd...) by message to the object named
/// by SetGameObjectNameForIAP.
/// </summary>
public class IAPScript
{
	static bool onPhone
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	public void SetGameObjectNameForIAP (string gameObjectName)
	{
		if (onPhone)
			SSCIAPAdapter.getInstance ().setGameObjName (gameObjectName);
	}

	public void PurchaseProduct (string productId, SkuType skuType)
	{
		if (onPhone)
			SSCIAPAdapter.getInstance ().purchase (productId, skuType.ToString ());
	}

	public void RestorePurchases ()
	{
		if (onPhone)
			SSCIAPAdapter.getInstance ().restore ();
	}
}
