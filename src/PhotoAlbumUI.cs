/*
 * Shows up to four saved photos in an album panel and hands the chosen one to a static callback.
 * Awake wires the back button and starts a coroutine that loads each listed photo file into a
 * sprite for the next slot. Clicking back or a filled slot triggers the hide animation and
 * deactivates the panel half a second later. A slot click also invokes selectedPhotoHandle with
 * that slot's sprite.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PhotoAlbumUI : MonoBehaviour
{
    /// <summary>
    /// Static, so every album instance shares it; when it is null, a slot click only hides the
    /// panel.
    /// </summary>
    public static UnityAction<Sprite> selectedPhotoHandle = null;

    private Button backBtn;

    private Button photoSlot1Btn;

    private Button photoSlot2Btn;

    private Button photoSlot3Btn;

    private Button photoSlot4Btn;

    private Animator animator;

    /// <summary>
    /// Keyed by slot button name; a slot with no loaded photo has no entry, so clicking it only
    /// plays the sound.
    /// </summary>
    private Dictionary<string, Sprite> slotSprites = new Dictionary<string, Sprite>();

    void Awake()
    {
        backBtn = transform.Find("BackButton").GetComponent<Button>();
        backBtn.onClick.AddListener(OnBackBtn);
        animator = transform.GetComponent<Animator>();
        StartCoroutine(InitPhotoSlot());
    }

    private void OnBackBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        animator.SetTrigger("hide");
        // Deactivation waits 0.5 seconds so the animation started by the hide trigger can play
        // first.
        ScheduleManager.Schedule(()=> {
            gameObject.SetActive(false);
            DragAndScale.usefull = true;
        },0.5f);
    }

    private System.Collections.IEnumerator InitPhotoSlot()
    {
        photoSlot1Btn = transform.Find("PhotoBox1").GetComponent<Button>();
        photoSlot2Btn = transform.Find("PhotoBox2").GetComponent<Button>();
        photoSlot3Btn = transform.Find("PhotoBox3").GetComponent<Button>();
        photoSlot4Btn = transform.Find("PhotoBox4").GetComponent<Button>();
        photoSlot1Btn.onClick.AddListener(OnSlot1Btn);
        photoSlot2Btn.onClick.AddListener(OnSlot2Btn);
        photoSlot3Btn.onClick.AddListener(OnSlot3Btn);
        photoSlot4Btn.onClick.AddListener(OnSlot4Btn);

        // Slots fill in list order, so the first file goes to PhotoBox1.
        var photoList = GameData.instance.listAllPhoto();

        var idx = 1;
        foreach (var file in photoList)
        {
            var www = new WWW(string.Concat("file:///", file));
            yield return www;
            // Each read of www.texture makes a new texture, so it is read once.
            var tex = www.texture;
            www.Dispose();

            // The sprite spans the whole texture, with its pivot at the bottom-left corner.
            var sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            switch (idx)
            {
                case 1:
                    photoSlot1Btn.transform.Find("PhotoBox2").GetComponent<Image>().sprite = sp;
                    slotSprites[photoSlot1Btn.name] = sp;
                    break;
                case 2:
                    photoSlot2Btn.transform.Find("PhotoBox2").GetComponentInChildren<Image>().sprite = sp;
                    slotSprites[photoSlot2Btn.name] = sp;
                    break;
                case 3:
                    photoSlot3Btn.transform.Find("PhotoBox2").GetComponentInChildren<Image>().sprite = sp;
                    slotSprites[photoSlot3Btn.name] = sp;
                    break;
                case 4:
                    photoSlot4Btn.transform.Find("PhotoBox2").GetComponentInChildren<Image>().sprite = sp;
                    slotSprites[photoSlot4Btn.name] = sp;
                    break;
                default: break;
            }
            ++idx;
            // Ends the loop after the fourth photo, so with six files only four are loaded.
            if (idx > 4) break;
            
        }
        yield return 0;
    }




    /// <summary>
    /// The sound plays on every click, but hiding and the callback happen only when the slot holds
    /// a sprite. The callback runs at once, before the delayed deactivation.
    /// </summary>
    private void ResponseSlotBtn(Button slotBtn)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        Sprite sp = null;

        if (slotSprites.TryGetValue(slotBtn.name, out sp))
        {
            animator.SetTrigger("hide");
            ScheduleManager.Schedule(() => {
                gameObject.SetActive(false);
                DragAndScale.usefull = true;
            }, 0.5f);

            if (null != selectedPhotoHandle)
            {
                selectedPhotoHandle.Invoke(sp);
            }
        }
    }

    private void OnSlot1Btn()
    {
        ResponseSlotBtn(photoSlot1Btn);
    }

    private void OnSlot2Btn()
    {
        ResponseSlotBtn(photoSlot2Btn);
    }

    private void OnSlot3Btn()
    {
        ResponseSlotBtn(photoSlot3Btn);
    }

    private void OnSlot4Btn()
    {
        ResponseSlotBtn(photoSlot4Btn);
    }

}
