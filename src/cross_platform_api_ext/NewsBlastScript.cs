using UnityEngine;

/// <summary>
/// Wrapper over the phone's news blast, in the pattern of InternalSDKManagerScript: calls reach the
/// phone only on iOS and Android. The news blast (InternalSDKManagerScript.doNewsBlast) is answered
/// (NBViewDidShow, NBViewDidNotShow, NBViewDidClickCancel, viewDidClickOK) by message to the object
/// named here.
/// </summary>
public class NewsBlastScript
{
	public void SetGameObjectNameForNB (string gameObjectName)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer
			|| Application.platform == RuntimePlatform.Android) {
			SSCNewsBlastAdapter.getInstance ().setGameObjName (gameObjectName);
		}
	}
}
