using UnityEngine;

/// <summary>
/// Wrapper over the phone's analytics, in the pattern of InternalSDKManagerScript: calls reach the
/// phone only on iOS and Android.
/// </summary>
public class AnalyticsSDKScript
{
	public void SetUserProperty (string propertyName, string value)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android) {
			SSCAnalyticsAdapter.getInstance ().setUserProperty (propertyName, value);
		}
	}
}
