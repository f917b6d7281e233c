/*
 * Edit screen for one surprise card: it shows a head image on a sprite that DragAndScale moves and
 * scales, then captures the framed part of the screen as the card's picture. Start sets
 * OnPhotoPicked and starts two loads. initEffectSprite restores the card's saved head and
 * placement. LoadTexture shows the newly picked photo and copies it to the card's head path. Both
 * set the same sprite, so the one that finishes last is shown. OnOkBtn stops dragging and runs
 * TakePhoto, which writes the PNG and a SupriseEffectInfo for GameData.supriseEditIndex and then
 * returns to the preview scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.IO;
using DG.Tweening;


 public class SupriseEditUI : MonoBehaviour
{
	public UnityAction<Sprite> OnPhotoPicked;
	string customHeadPath;
    public GameObject supriseEffectObj;
    public GameObject frameObj;

    /// <summary>
    /// DragAndScale is configured through static fields, so this screen sets its drag area and
    /// re-enables it here, before Start and before any touch can reach it.
    /// </summary>
    void Awake() {
    	DragAndScale.dragRect = transform.Find("DragRect").GetComponent<RectTransform>();
    	// The last capture, here or in the gallery, turned dragging off.
    	DragAndScale.usefull = true;
    	Transform trans = transform.parent.Find("popupCanvas");


    	AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/funny-loop"), true);
    	AudioManager.Instance.PlaySoundEffect("Sounds/VoiceOver/19", 1.0f, 0.0f);
    }

    /// <summary>
    /// Clears PluginManager's permission callback and points RuntimePermissionScript back at
    /// PluginManager's object by name, the same target Start sets.
    /// </summary>
    void OnDestroy() {
        PluginManager.Instance.OnPermissionAction = null;
        RuntimePermissionScript.getInstance().setGameObjectName(PluginManager.Instance.name);
    }

	void Start() {
    	AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/The Jungle"), true);

        customHeadPath = GameData.instance.selectedCustomHeadPath;

        List<string> list = GameData.instance.listAllPhoto();
        RuntimePermissionScript.getInstance().setGameObjectName(PluginManager.Instance.name);

        // initEffectSprite sets customHeadPath before its first yield, which replaces the value
        // read from GameData above. LoadTexture replaces it again once the picked image has been
        // copied, and hands the picked photo here to become the head.
        OnPhotoPicked = delegate(Sprite sprite) { supriseEffectObj.GetComponent<SpriteRenderer>().sprite = sprite; };
        StartCoroutine(initEffectSprite());
    	StartCoroutine(LoadTexture("image.png"));
    }

    /// <summary>
    /// Reads the saved SupriseEffectInfo for the current card index and reapplies its head image,
    /// scale, Euler rotation and local position. In the Unity editor it uses a fixed head file in
    /// the photo save folder instead of the saved path.
    /// </summary>
    IEnumerator initEffectSprite() {
        SupriseEffectInfo info = GameData.instance.getSupriseEffectInfo(GameData.supriseEditIndex);
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            customHeadPath = GameData.instance.getPhotoSaveDir() + "SupriseHead0.png";
        } else {
            customHeadPath = info.customHeadPath;
        }
        var path = "file://" + customHeadPath;
        using( var www = new WWW(path) ) {
            yield return www; 

            // On a failed load only a log line is written, and the sprite and transform stay as
            // they were.
            if(www.error != null) {
              Debug.Log("initEffectSprite www.error: " + www.error);
            }else if( www.isDone ) {
                Texture2D tex2d = www.texture;
                Sprite headSprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));      
                supriseEffectObj.GetComponent<SpriteRenderer>().sprite = headSprite;
                supriseEffectObj.transform.localScale = info.scale;

                Quaternion quaternion = new Quaternion();
                quaternion.eulerAngles = info.rotate;
                supriseEffectObj.transform.localRotation = quaternion;
                supriseEffectObj.transform.localPosition = info.pos;
            }
        }
    }

    /// <summary>
    /// Returns to the preview without capturing, so nothing for this card is written.
    /// </summary>
    public void OnBackBtn() {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/button_back", 1.0f, 0.0f);
        UIManager.OpenSuprisePreviewScene(0);
    }

    /// <summary>
    /// Turning DragAndScale off freezes the head in place for the capture. It stays off until the
    /// next Awake of this screen turns it back on.
    /// </summary>
    public void OnOkBtn() {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/button_back", 1.0f, 0.0f);
        DragAndScale.usefull = false;
        frameObj.GetComponent<SpriteRenderer>().color = new Color(255,255,255,255);
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/camera_shutter", 1.0f, 0.0f);
        StartCoroutine(TakePhoto());
    }

    /// <summary>
    /// Moves the tagged Canvas's plane distance far out for the capture frame and restores the
    /// saved value at the end, even when nothing is written.
    /// </summary>
    IEnumerator TakePhoto() {
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float  tmpPlaneDistance = canvas.planeDistance;
        canvas.planeDistance = 10000;
        // ReadPixels copies from the frame that has been rendered, so the capture has to wait
        // until the end of the frame.
        yield return new WaitForEndOfFrame();

        // GetGameObjectRect gives the frame's screen rect, so only the card is captured.
        Rect rect = GetGameObjectRect(frameObj);
        Texture2D texture = Capture(rect);

        byte[] m_bytes = texture.EncodeToPNG();
        // The file and SupriseEffectInfo are written only when encoding yields bytes. Either way,
        // the method restores the canvas and opens the preview scene.
        if (m_bytes != null && m_bytes.Length > 0) {
            string photoSavePath = GameData.instance.getSuprisePhotoSavePath(GameData.supriseEditIndex);
            File.WriteAllBytes(photoSavePath, m_bytes);
            Debug.Log("SupriseEditUI TakePhoto path: " + photoSavePath);
            // Saves the head path and current transform so that initEffectSprite can rebuild this
            // placement the next time the card is edited.
            SupriseEffectInfo info = new SupriseEffectInfo();
            info.customHeadPath = customHeadPath;
            info.effectPath = photoSavePath;
            info.index      = GameData.supriseEditIndex;
            info.pos        = supriseEffectObj.transform.localPosition;
            info.scale      = supriseEffectObj.transform.localScale;
            info.rotate     = supriseEffectObj.transform.localRotation.eulerAngles;
            GameData.instance.setSupriseEffectInfo(info, GameData.supriseEditIndex);
        }

        canvas.planeDistance = tmpPlaneDistance;
        UIManager.OpenSuprisePreviewScene(0);
    }

    /// <summary>
    /// Captures the screen area between the LeftBottom and RightTop marker objects. A negative
    /// lower-left corner is clamped to 0, and a right or top corner past the screen edge is cut
    /// back to it. For example, a corner at x -20 becomes 0, and a right corner at 1100 on a 1080
    /// px screen gives a width of 1080.
    /// </summary>
    private Texture2D Capture() {
        GameObject leftBottomObj = GameObject.Find("LeftBottom");
        GameObject rightTopObj = GameObject.Find("RightTop");
        GameObject root = GameObject.Find("Root");
        //calculate the location of the element
        int width = 100;
        Vector3 screenPos1 = Camera.main.WorldToScreenPoint(leftBottomObj.transform.position);
        screenPos1.x = screenPos1.x < 0 ? 0 : screenPos1.x;
        screenPos1.y = screenPos1.y < 0 ? 0 : screenPos1.y;
        Vector3 screenPos2 = Camera.main.WorldToScreenPoint(rightTopObj.transform.position);
        float tmpWidth = screenPos2.x > Screen.width ? Screen.width - screenPos1.x : screenPos2.x - screenPos1.x;
        float tmpHeight = screenPos2.y > Screen.height ? Screen.height - screenPos1.y : screenPos2.y - screenPos1.y;
        Debug.Log("Ori: " + screenPos1.x + ", " + screenPos1.y + "width: " + tmpWidth + " height: " + tmpHeight);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);
        

        Texture2D tTex = new Texture2D((int)tmpWidth, (int)tmpHeight, TextureFormat.ARGB32, false);
        Rect rect = new Rect(screenPos1.x, screenPos1.y, tmpWidth, tmpHeight);
        tTex.ReadPixels(rect, 0, 0, false);
        tTex.Apply();
        return tTex;
    }

    /// <summary>
    /// Reads the given screen rect into a new ARGB32 texture at offset 0,0. The width and height
    /// are truncated to whole pixels, and Apply uploads the read pixels.
    /// </summary>
    private Texture2D Capture(Rect rect) {
        Texture2D tTex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
        tTex.ReadPixels(rect, 0, 0, false);
        tTex.Apply();
        return tTex;
    }
    
    /// <summary>
    /// Computes the screen rect of a sprite object. The sprite's pixel size is divided by 100 to
    /// give local units, the two corners are transformed to world space and then projected to
    /// screen space.
    /// </summary>
    private Rect GetGameObjectRect(GameObject gameObj) {
        Vector3 rate = new Vector3(1, 1, 1);
        Debug.Log("rate: " + rate);
        // rate is 1 on each axis, so it leaves the size unchanged. An 800×600 px sprite gives
        // local corners at (-4,-3) and (4,3).
        Vector3 size = new Vector3(gameObj.GetComponent<SpriteRenderer>().sprite.rect.width / 100 * rate.x,
                                   gameObj.GetComponent<SpriteRenderer>().sprite.rect.height / 100 * rate.y, 0);
        Vector3 leftBottom = -size / 2;
        leftBottom = gameObj.transform.TransformPoint(leftBottom);
        Vector3 screenPos1 = Camera.main.WorldToScreenPoint(leftBottom);

        Vector3 rightTop = size / 2;
        rightTop = gameObj.transform.TransformPoint(rightTop);
        rightTop = Camera.main.WorldToScreenPoint(rightTop);
        // As in Capture(), a right or top corner beyond the screen is cut back to the screen edge.
        float width = rightTop.x > Screen.width ? Screen.width - screenPos1.x : rightTop.x - screenPos1.x;
        float height = rightTop.y > Screen.height ? Screen.height - screenPos1.y : rightTop.y - screenPos1.y;

        Rect rect = new Rect(screenPos1.x, screenPos1.y, width, height);
        return rect;
    }

    /// <summary>
    /// Loads image.png, the file the preview's picker writes, from persistentDataPath.
    /// OnPhotoPicked, set in Start, shows it as the head.
    /// The file is then copied, overwriting, to the card's head path, and customHeadPath is set to
    /// that copy.
    /// </summary>
    IEnumerator LoadTexture(string name) {
        var path = "file://" + Application.persistentDataPath + "/" + name;
        using( var www = new WWW(path) ) {
            yield return www; 

            if(www.error != null) {
              Debug.Log("LoadTexture www.error: " + www.error);
            }else if( www.isDone ) {
                Texture2D tex2d = www.texture;
                Sprite photoSprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));  
                // OnPhotoPicked is assigned in Start before this coroutine starts, so it is set by
                // the time the load completes.
                OnPhotoPicked.Invoke(photoSprite); 
                string headSavePath = GameData.instance.getSupriseHeadSavePath(GameData.supriseEditIndex);
                // Overwriting replaces any earlier head saved for this card index.
                File.Copy(Application.persistentDataPath + "/" + name, headSavePath, true);
                customHeadPath = headSavePath;
            }
        }
    }
}
