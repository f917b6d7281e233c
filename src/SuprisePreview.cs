/*
 * Preview of one surprise card. It shows the card's saved capture if one exists, or else the
 * card's default image from streaming assets. A press that is not over UI opens the native photo
 * picker. On a success result it opens the edit scene, where the picked image.png is loaded. The
 * picker guide is shown until the picker has been opened once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.IO;


 public class SuprisePreview : MonoBehaviour
{
    public GameObject supriseEffect;

    /// <summary>
    /// Created in Start and used only to open the native photo picker.
    /// </summary>
    private NativeHandle m_Native;

    private string effectPath;
    public GameObject guidePhotoSelect;

    void Start() {
        m_Native = new NativeHandle();

        effectPath = GameData.instance.getSuprisePhotoSavePath(GameData.supriseEditIndex);
        if (File.Exists(effectPath)) {
            effectPath = "file://" + effectPath;
            StartCoroutine(showSupriseEffect());
        }else {
            // Default image for the card index. For example, index 2 gives Suprise/surprise1_2.png
            // under StreamingAssetsPath().
            string path = "Suprise/surprise1_" + GameData.supriseEditIndex;
            string defaultImagePath = GameData.instance.StreamingAssetsPath() + "/"
                        + path + ".png";
            StartCoroutine("showPhoto", defaultImagePath);
        }

        // GetInt returns 0 when the key is absent, so the guide shows until OnPhotoPicker stores
        // 1.
        if(PlayerPrefs.GetInt("SurprisePhotoSelectGuided") != 1) {
            guidePhotoSelect.SetActive(true);
        }
    }
    
    /// <summary>
    /// Reports whether a touch or the mouse is over UI. On touch devices with active touches, every
    /// finger is checked by its fingerId. Otherwise the mouse pointer is checked, and the result is
    /// false when there is no EventSystem.
    /// </summary>
    private static bool CheckMouseOnUGUI()
    {
        // Determine if a touch event has occured on a ui
        if (EventSystem.current)
        {
            if (Input.touchSupported && Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                        return true;
                }
                return false;
            }
            else
                return EventSystem.current.IsPointerOverGameObject();
        }

        return false;
    }

    /// <summary>
    /// Any press that does not land on UI opens the picker, so tapping the card itself starts photo
    /// selection.
    /// </summary>
    void Update() {
        if(Input.GetMouseButtonDown(0)) {
            if (CheckMouseOnUGUI()) {
                return ;
            }else {
                OnPhotoPicker();
            }
        }
    }

    /// <summary>
    /// Shows the saved capture with its own transform reset, then scales the parent so the whole
    /// texture fits the screen.
    /// </summary>
    IEnumerator showSupriseEffect() {
        using( var www = new WWW(effectPath) ) {
            yield return www; 

            if(www.error != null) {
              Debug.Log("showSupriseEffect error: " + www.error);
            }else if( www.isDone ) {
                Texture2D tex2d = www.texture;
                Debug.Log("showSupriseEffect texture: " + tex2d);
                Sprite sp = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));      
                supriseEffect.GetComponent<SpriteRenderer>().sprite = sp;
                supriseEffect.transform.localScale = new Vector3(1, 1, 1);

                Quaternion quaternion = new Quaternion();
                quaternion.eulerAngles = new Vector3(0, 0, 0);
                supriseEffect.transform.localRotation = quaternion;
                supriseEffect.transform.localPosition = new Vector3(0, 0, 0);

                Debug.Log("texture: " + tex2d.width + ":" + tex2d.height);
                Debug.Log("Screen: " + Screen.width + ":" + Screen.height);

                // Scales by the smaller of the two screen-to-texture ratios, then converts to
                // world units, because the screen height spans 2×orthographicSize units and
                // Sprite.Create uses 100 pixels per unit by default. For example, on a 1080×1920
                // screen with a 540×1200 texture, the ratios are 2 and 1.6, so rate is 1.6. With
                // orthographicSize 5 that gives 1.6×1000/1920 ≈ 0.833, and the sprite is drawn 864
                // px wide.
                float horRate = Screen.width * 1.0f / tex2d.width;
                float verRate = Screen.height * 1.0f / tex2d.height;
                float rate  = horRate < verRate ? horRate : verRate;
                rate *= Camera.main.orthographicSize * 2 * 100 / Screen.height;
                Debug.Log("rate: " + rate);

                supriseEffect.transform.parent.localScale = new Vector3(rate, rate, 1);

            }
        }
    }

    /// <summary>
    /// Loads the default card image without touching any transform. On error the current sprite
    /// stays.
    /// </summary>
    IEnumerator showPhoto(string path) {
        using( var www = new WWW(path) ) {
            yield return www;
            if(www.error != null) {
              Debug.Log("showPhoto error: " + www.error);
              yield break;
            }

            Texture2D tex2d = www.texture;
            Sprite cardSprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));
            supriseEffect.GetComponent<SpriteRenderer>().sprite = cardSprite;
        }
        yield return 0;
    }

    public void OnBackBtn() {
        UIManager.OpenSupriseScene();
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click", 1.0f, 0.0f);
    }

    public void OnPhotoPicker() {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click", 1.0f, 0.0f);
        // The first two arguments name the GameObject and method that receive the result.
        // image.png is the file name that LoadTexture in the edit scene reads from
        // persistentDataPath.
        m_Native.SettingAvaterFormMobile("SuprisePreviewUI", "OnAvaterCallBack", "image.png");
        guidePhotoSelect.SetActive(false);
        PlayerPrefs.SetInt("SurprisePhotoSelectGuided", 1);
    }
    
    void OnAvaterCallBack(string strResult) {
        Debug.Log("OnAvaterCallBack: " + strResult);
        // Only the success result opens the edit scene. Any other result leaves the preview as it
        // is.
        if (strResult.Equals(ENUM_AVATAR_RESULT.AVATAR_RESULT_SUCCESS.ToString())) {
            UIManager.OpenSupriseEditScene();
        }
    }
}
