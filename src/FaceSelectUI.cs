/*
 * Runs the face-selection screen. Picking a face stores its index in GameData and zooms the parent
 * panel toward a face-specific pivot. It then spins the matching button a full turn in two
 * half-turns, plays that face's voice-over and opens the new face filter scene. All timings are
 * scheduled callbacks offset from waitTime and rotateTime.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class FaceSelectUI : MonoBehaviour
{
	public void OnBackBtn()
	{
		UIManager.OpenTakingPhotoOfDIY(0f, true);
	}

	public void OnFaceBtn(int index)
	{
		Debug.Log($"OnFaceBtn: {index}");
		AudioManager.Instance.StopMusicByPath("Sounds/VoiceOver/" + 12);
		AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/mask_choose");
        GameData.instance.currentNewFaceFilterIndex = index;
		
		// voSounds, pivots and imgIndex are all read at index - 1, so index runs from 1 to 5 and
		// the three arrays must keep five entries in matching order.
		var voSounds = new int[] { 15, 17, 16, 18, 14 };

		Vector3[] pivots = new Vector3[]{
                new Vector3(1     , 1      ),
                new Vector3(1     , 0.1f   ),
                new Vector3(0     , 0.1f   ),
                new Vector3(0.5f  , 0      ),
                new Vector3(0     , 1      )};



        float zoomScale = 1.5f;
        float waitTime = 1f;
        float rotateTime = 1f;

        transform.parent.GetComponent<RectTransform>().pivot = pivots[index - 1];
		// Placing the pivot at pivot times screen size pins it to the matching screen point, so
		// the DOScale zoom grows from there. For example, pivot (1, 1) zooms out from the
		// top-right corner.
		transform.parent.GetComponent<RectTransform>().position = new Vector3(pivots[index - 1].x * Screen.width, pivots[index - 1].y * Screen.height, 0);
		transform.parent.DOScale(zoomScale,waitTime);

		int[] imgIndex = new int[] { 2, 4, 3, 5, 1 };
		GameObject btnObj = transform.Find("btn_face" + imgIndex[index-1]).gameObject;

		// The turn is split into 0 to 180 and then 180 to 360 degrees. The first half starts at 1
		// s when the zoom ends, and the second at 1.5 s.
		ScheduleManager.Schedule( ()=>
		{
			btnObj.transform.DORotate(new Vector3(0,0,180),rotateTime/2f);
		},
		waitTime );
		
		ScheduleManager.Schedule( ()=>
		{
			btnObj.transform.DORotate(new Vector3(0,0,360),rotateTime/2f);
		},
		waitTime+rotateTime/2f );
		

		AudioManager.Instance.PlayMusic("Sounds/VoiceOver/" + voSounds[index - 1], 1, false);
		// The scene opens at 2 s, once both half-turns have finished.
		ScheduleManager.Schedule(()=>
            {
	            UIManager.OpenNewFaceFilterScene(0, true);
            },
			waitTime+rotateTime);

		
	}

	void Start()
	{
		AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/day in the forest"));
		AudioManager.Instance.PlayMusic("Sounds/VoiceOver/" + 12);
	}
	
	void Update()
	{
		
	}
}
