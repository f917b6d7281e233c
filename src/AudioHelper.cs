using UnityEngine;

public class AudioHelper  {

	//资源秒长
	public static float GetAudioTime(string path)
	{
		float a = 0;
		
		AudioClip clip = Resources.Load<AudioClip>(path);
		
		if(clip != null)
		{
			a = clip.length;
		}
		
		Resources.UnloadAsset(clip);

		return a;
	}
}
