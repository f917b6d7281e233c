using UnityEngine;

/// <summary>
/// Wrapper over the phone's share module, in the pattern of InternalSDKManagerScript: calls reach
/// the phone only on iOS and Android. Saves are answered (OnSaveImageSuccessed, OnSaveImageFailed)
/// by message to the object named by SetGameObjectNameForShare.
/// </summary>
public class ShareControllerScript
{
	static bool onPhone
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	public void SetGameObjectNameForShare (string gameObjectName)
	{
		if (onPhone)
			SSCShareAdapter.getInstance ().setGameObjName (gameObjectName);
	}

	/// <summary>
	/// Puts the first length bytes of the image into the phone's album named albumName.
	/// </summary>
	public void SaveImage (string albumName, byte[] imageBytes, int length)
	{
		if (onPhone)
			SSCShareAdapter.getInstance ().saveImage (albumName, imageBytes, length);
	}

	public void OpenCameraFlash (bool open)
	{
		if (onPhone)
			SSCShareAdapter.getInstance ().openCameraFlash (open);
	}
}
