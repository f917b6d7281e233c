using UnityEngine;

/// <summary>
/// The Java side of the Android build: the IAP manager class (its static platformCode tells the
/// store the build is for) and the running activity (unityIsReady, quitGame). Java is reachable
/// only on Android.
/// </summary>
public class AndroidHelper
{
	public static AndroidJavaClass getIapManagerAndroidObject ()
	{
		return new AndroidJavaClass ("com.common.android.iap.IapManager");
	}

	public static AndroidJavaObject getObj ()
	{
		return new AndroidJavaClass ("com.common.android.LaunchActivity").GetStatic<AndroidJavaObject> ("actInstance");
	}
}
