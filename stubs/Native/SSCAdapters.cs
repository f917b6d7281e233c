// Stand-ins for the phone's smaller SDK modules: share and album, analytics, news blast, rate tool,
// runtime permissions (always granted) and the photo picker (the host's PickedPhoto).
using System.IO;
using UnityEngine;

public class SSCShareAdapter
{
	static SSCShareAdapter instance = new SSCShareAdapter ();

	static SSCShareAdapter ()
	{
		Host.Resetting += () => instance = new SSCShareAdapter ();
	}

	public static SSCShareAdapter getInstance ()
	{
		return instance;
	}

	string objName;

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}

	public void saveImage (string albumName, byte[] imageBytes, int length)
	{
		Phone.Answer (objName, "OnSaveImageSuccessed", Phone.SaveToAlbum (albumName, imageBytes, length));
	}

	public void openCameraFlash (bool open)
	{
		Debug.Log ("Flash: " + (open ? "on" : "off"));
	}
}

public class SSCAnalyticsAdapter
{
	static readonly SSCAnalyticsAdapter instance = new SSCAnalyticsAdapter ();

	public static SSCAnalyticsAdapter getInstance ()
	{
		return instance;
	}

	public void setUserProperty (string propertyName, string value)
	{
		Debug.Log ("Analytics: " + propertyName + " = " + value);
	}
}

public class SSCNewsBlastAdapter
{
	static SSCNewsBlastAdapter instance = new SSCNewsBlastAdapter ();

	static SSCNewsBlastAdapter ()
	{
		Host.Resetting += () => instance = new SSCNewsBlastAdapter ();
	}

	public static SSCNewsBlastAdapter getInstance ()
	{
		return instance;
	}

	public string objName;

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}
}

public class SSCRateAdapter
{
	static SSCRateAdapter instance = new SSCRateAdapter ();

	static SSCRateAdapter ()
	{
		Host.Resetting += () => instance = new SSCRateAdapter ();
	}

	public static SSCRateAdapter getInstance ()
	{
		return instance;
	}

	string objName;
	bool rated;

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}

	public bool hasRated ()
	{
		return rated;
	}

	/// <summary>
	/// The store's page opens, and the player closes it a second later.
	/// </summary>
	public void rateForID (string appId, string storeUrl)
	{
		Debug.Log ("Rate: " + (string.IsNullOrEmpty (storeUrl) ? appId : storeUrl));
		rated = true;
		Phone.Answer (objName, "willShowStoreProductViewController", "");
		Phone.Answer (objName, "dismissedStoreProductViewController", "", 1f);
	}
}

public class SSCPermissionAdapter
{
	static SSCPermissionAdapter instance = new SSCPermissionAdapter ();

	static SSCPermissionAdapter ()
	{
		Host.Resetting += () => instance = new SSCPermissionAdapter ();
	}

	public static SSCPermissionAdapter getInstance ()
	{
		return instance;
	}

	string objName;

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}

	public void requestRuntimePermissions (int requestCode, long permissions)
	{
		Debug.Log ("Permission: " + permissions + " granted");
		Phone.Answer (objName, "onPermissionGranted", requestCode.ToString ());
	}
}

public class SSCAvatarAdapter
{
	static readonly SSCAvatarAdapter instance = new SSCAvatarAdapter ();

	public static SSCAvatarAdapter getInstance ()
	{
		return instance;
	}

	/// <summary>
	/// Copies the host's PickedPhoto to persistentDataPath/fileName and answers methodName on the
	/// object named objectName with AVATAR_RESULT_SUCCESS; with no photo, AVATAR_RESULT_FAILED.
	/// </summary>
	public void pickAvatar (string objectName, string methodName, string fileName)
	{
		bool picked = Host.PickedPhoto != null && File.Exists (Host.PickedPhoto);
		Debug.Log ("Photo picker: " + (picked ? Host.PickedPhoto : "nothing picked"));
		if (picked)
			File.Copy (Host.PickedPhoto, Path.Combine (Application.persistentDataPath, fileName), true);
		Phone.Answer (objectName, methodName, picked ? "AVATAR_RESULT_SUCCESS" : "AVATAR_RESULT_FAILED");
	}
}
