/*
 * Returns a Resources audio clip's length in seconds, or 0 if it doesn't load.
 */
using UnityEngine;

public class AudioHelper  {

	//资源秒长
	public static float GetAudioTime(string path)
	{
		float seconds = 0;
		
		AudioClip clip = Resources.Load<AudioClip>(path);
		
		if(clip != null)
		{
			seconds = clip.length;
		}
		
		Resources.UnloadAsset(clip);

		return seconds;
	}
}
