// Stand-in for the phone's side of the SDK's internal module (alerts, toasts, network, device,
// album, mail): answers from the host's settings and logs what the phone would show.
using System;
using System.IO;
using UnityEngine;

public class SSCInternalAdapter
{
	static SSCInternalAdapter instance = new SSCInternalAdapter ();

	static SSCInternalAdapter ()
	{
		Host.Resetting += () => instance = new SSCInternalAdapter ();
	}

	public static SSCInternalAdapter getInstance ()
	{
		return instance;
	}

	string objName;

	public void setGameObjName (string gameObjectName)
	{
		objName = gameObjectName;
	}

	public void popAlertDialog (string message)
	{
		Debug.Log ("Alert: " + message);
	}

	public void makeToast (string message)
	{
		Debug.Log ("Toast: " + message);
	}

	/// <summary>
	/// Answers at once, and again by message (OnNetworkCheck, "True" or "False").
	/// </summary>
	public bool checkNetworkAvailable ()
	{
		bool available = Application.internetReachability != NetworkReachability.NotReachable;
		Phone.Answer (objName, "OnNetworkCheck", available.ToString ());
		return available;
	}

	/// <summary>
	/// Tablets are squarer than phones: 4:3 or 16:10 against 16:9 and longer.
	/// </summary>
	public bool isTablet ()
	{
		return Math.Min (Screen.width, Screen.height) > 0.6f * Math.Max (Screen.width, Screen.height);
	}

	/// <summary>
	/// Pixels per dp, taking the shorter side of a phone as 360 dp.
	/// </summary>
	public float densityScale ()
	{
		return Math.Min (Screen.width, Screen.height) / 360f;
	}

	public string getSdcardPath ()
	{
		return Application.persistentDataPath;
	}

	/// <summary>
	/// The number of files in the folder path of the app's assets.
	/// </summary>
	public int listAssetFiles (string path)
	{
		string folder = Path.Combine (Application.streamingAssetsPath, path);
		return Directory.Exists (folder) ? Directory.GetFiles (folder).Length : 0;
	}

	public void saveImageToAlbum (string dir, byte[] imageBytes)
	{
		Phone.SaveToAlbum (dir, imageBytes, imageBytes.Length);
	}

	public void refreshDCIM (string sFileDir)
	{
		Debug.Log ("Gallery: refresh " + sFileDir);
	}

	public void showMoreGames ()
	{
		Debug.Log ("More games");
	}

	/// <summary>
	/// There is no news to show here: answered NBViewDidNotShow to the news blast's object.
	/// </summary>
	public void doNewsBlast ()
	{
		Debug.Log ("News blast: nothing to show");
		Phone.Answer (SSCNewsBlastAdapter.getInstance ().objName, "NBViewDidNotShow", "");
	}

	public void rateUs ()
	{
		Debug.Log ("Rate us");
	}

	public void sendEmail (string subject, string body)
	{
		Debug.Log ("Email: " + subject + ": " + body);
	}

	public void sendEmailAndFilePic (string subject, string message, string fileName)
	{
		Debug.Log ("Email: " + subject + ": " + message + " [" + fileName + "]");
	}

	public void endSession ()
	{
		Debug.Log ("Session end");
	}
}
