using UnityEngine;

/// <summary>
/// Wrapper over the phone's runtime permissions, in the pattern of InternalSDKManagerScript: calls
/// reach the phone only on iOS and Android. The answer (onPermissionGranted or onPermissionDenied,
/// with the request code) goes by message to the object named by setGameObjectName; the phone
/// keeps one such name for all requests.
/// </summary>
public class RuntimePermissionScript
{
	/// <summary>
	/// Bits of the permissions asked for; callers also pass raw masks, such as 4.
	/// </summary>
	public enum PERMISSIONS : long
	{
		WRITE_EXTERNAL_STORAGE = 8388608,
	}

	static RuntimePermissionScript instance;

	public static RuntimePermissionScript getInstance ()
	{
		if (instance == null)
			instance = new RuntimePermissionScript ();
		return instance;
	}

	static bool onPhone
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	public void setGameObjectName (string gameObjectName)
	{
		if (onPhone)
			SSCPermissionAdapter.getInstance ().setGameObjName (gameObjectName);
	}

	public void requestRuntimePermissions (int requestCode, long permissions)
	{
		if (onPhone)
			SSCPermissionAdapter.getInstance ().requestRuntimePermissions (requestCode, permissions);
	}
}
