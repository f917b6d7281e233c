/*
 * Handles the video stop button by clearing the shared recording flag.
 */
using UnityEngine;

public class VideoRecordUI : MonoBehaviour 
{
	public void OnVideoStopBtn()
	{
		Debug.Log("OnVideoStopBtn");
			GameData.instance.recording = false;
	}
}
