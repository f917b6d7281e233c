using UnityEngine;

/// <summary>
/// The photo picker's answer, sent by its name (ToString()).
/// </summary>
public enum ENUM_AVATAR_RESULT
{
	AVATAR_RESULT_SUCCESS,
	AVATAR_RESULT_FAILED,
}

/// <summary>
/// Bridge to the phone's photo picker, in the pattern of InternalSDKManagerScript: calls reach the
/// phone only on iOS and Android. The picked photo is saved as persistentDataPath/fileName, and the
/// result's name is sent to methodName on the object named objectName.
/// </summary>
public class NativeHandle
{
	public void SettingAvaterFormMobile (string objectName, string methodName, string fileName)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android) {
			SSCAvatarAdapter.getInstance ().pickAvatar (objectName, methodName, fileName);
		}
	}
}
