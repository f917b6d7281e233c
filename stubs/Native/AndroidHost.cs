// Stand-in for the Java classes of the Android build that AndroidJavaClass reaches: the launch
// activity (actInstance, unityIsReady, quitGame) and the IAP manager (platformCode).
using System;
using UnityEngine;

public static class AndroidHost
{
	/// <summary>
	/// The store the build is for: 32 names the second store's product ids, any other value the
	/// first's.
	/// </summary>
	public static int PlatformCode;

	static AndroidHost ()
	{
		Host.Resetting += () => PlatformCode = 0;
	}

	public static object GetStatic (string className, string fieldName)
	{
		switch (fieldName) {
		case "platformCode":
			return PlatformCode;
		case "actInstance":
			return new AndroidJavaObject (className);
		}
		throw new Exception ("java.lang.NoSuchFieldError: " + className + "." + fieldName);
	}

	public static void Call (string className, string methodName, object[] args)
	{
		Debug.Log ("Android: " + className + "." + methodName);
		switch (methodName) {
		case "unityIsReady":
			return;
		case "quitGame":
			Application.Quit ();
			return;
		}
		throw new Exception ("java.lang.NoSuchMethodError: " + className + "." + methodName);
	}
}
