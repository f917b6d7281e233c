using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The decoration screen's UI: item bars for photo frames, stickers, doodle pens and pin text,
/// the album, and the save of the decorated photo. Item clicks go to onClickItem, which
/// Decoration sets.
/// </summary>
public class PhotoDecoration : MonoBehaviour
{
    public UnityAction<Transform, ItemType, int> onClickItem;
    // Where pin texts go; the scene points it at Decoration's object, as its stickers go there.
    public Transform decorationRoot;

    // Nine items a bar, as Decoration's and Doodle's name and colour arrays hold.
    private const int itemCount = 9;
    // The surprise box's cards, Item0 to Item7 in SupriseUI.
    private const int supriseCount = 8;

    private ItemType itemType;
    private Transform itemsParent;
    private Transform scrollItem;
    private GameObject albumObj;

    void Awake()
    {
        Transform tabs = transform.Find("Tabs");
        AddTab(tabs.Find("Frame"), ItemType.eDecorationPhotoFrame);
        AddTab(tabs.Find("Sticker"), ItemType.eDecorationParticle);
        AddTab(tabs.Find("Pen"), ItemType.eDecorationPaper);
        AddTab(tabs.Find("Text"), ItemType.eDecorationText);

        itemsParent = transform.Find("ScrollRect/content");
        scrollItem = transform.Find("ScrollRect/Item");
        scrollItem.gameObject.SetActive(false);

        albumObj = transform.Find("PhotoAlbum").gameObject;
        transform.Find("AlbumBtn").GetComponent<Button>().onClick.AddListener(OnAlbumBtn);
        transform.Find("SaveBtn").GetComponent<Button>().onClick.AddListener(OnSaveBtn);

        PluginManager.Instance.OnImageSaveFailed += OnImageSaveFailed;
        PluginManager.Instance.OnImageSaveSuccessed += OnImageSaveSuccessed;
    }

    void Start()
    {
        ShowItems(ItemType.eDecorationPhotoFrame);
    }

    void OnDestroy()
    {
        PluginManager.Instance.OnImageSaveFailed -= OnImageSaveFailed;
        PluginManager.Instance.OnImageSaveSuccessed -= OnImageSaveSuccessed;
        PluginManager.Instance.OnPermissionAction = null;
    }

    void AddTab(Transform tab, ItemType type)
    {
        tab.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn) {
            if (isOn)
            {
                AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/tools_stamp_draw_3");
                ShowItems(type);
            }
        });
    }

    /// <summary>
    /// Frames and pens lead with an item that sends -1: Decoration's itemIndex + 1 makes it
    /// Filter_2_0, the blank frame, and Doodle clears the canvas on it. Items are named by their
    /// place in the bar; the index sent is also the one whose rights are checked.
    /// </summary>
    static int FirstIndex(ItemType type)
    {
        return type == ItemType.eDecorationPhotoFrame || type == ItemType.eDecorationPaper ? -1 : 0;
    }

    static string IconPath(ItemType type, int place)
    {
        switch (type)
        {
            case ItemType.eDecorationPhotoFrame:
                return "UI2/DecorationIcons/frame_" + place;
            case ItemType.eDecorationPaper:
                return "UI2/DecorationIcons/pen_" + place;
            case ItemType.eDecorationParticle:
                return "Decoration/Stickers_2_" + (place + 1);
            default:
                return "Decoration/Dialogbox_2_" + (place + 1);
        }
    }

    void ShowItems(ItemType type)
    {
        itemType = type;
        UIManager.DestroyChildren(itemsParent);
        int first = FirstIndex(type);
        for (int index = first; index < itemCount; index++)
        {
            GameObject go = Instantiate(scrollItem.gameObject);
            go.transform.SetParent(itemsParent);
            go.transform.localScale = Vector3.one;
            go.name = (index - first) + "";
            go.SetActive(true);
            go.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>(IconPath(type, index - first));
            ScrollRectItemClickHandle handle = go.GetComponent<ScrollRectItemClickHandle>();
            if (handle == null)
            {
                handle = go.AddComponent<ScrollRectItemClickHandle>();
            }
            // A locked item offers its unlock only when its handle has a popCanvas.
            handle.popCanvas = transform.parent;
            handle.onClickItem = OnClickItem;
            handle.InitLock(type, index);
        }
    }

    private void OnClickItem(Transform clickedItem)
    {
        int index = System.Convert.ToInt32(clickedItem.name) + FirstIndex(itemType);
        // A locked item is flagged instead; its handle sends the click again once it is unlocked.
        if (!IapManager.instance.CheckRights(itemType, index))
        {
            clickedItem.GetComponent<ScrollRectItemClickHandle>().clicked = true;
            return;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
        if (onClickItem != null)
        {
            onClickItem(clickedItem, itemType, index);
        }
    }

    /// <summary>
    /// Puts the sprite imageName from the Resources folder imagePath on the photo, in front of it,
    /// dragging and scaling as Decoration's stickers do.
    /// </summary>
    public void addPinText(string name, string imagePath, string imageName)
    {
        GameObject pinObj = new GameObject(name);
        pinObj.transform.parent = decorationRoot;
        pinObj.transform.position = new Vector3(decorationRoot.position.x, decorationRoot.position.y, -2.0f);
        pinObj.transform.localScale = Vector3.one;
        SpriteRenderer spriteRenderer = pinObj.AddComponent<SpriteRenderer>();
        foreach (Sprite sprite in Resources.LoadAll<Sprite>(imagePath))
        {
            if (sprite.name == imageName)
            {
                spriteRenderer.sprite = sprite;
                break;
            }
        }
        DragAndScale dragAndScale = pinObj.AddComponent<DragAndScale>();
        dragAndScale.scaleSensitivity = 100;
        dragAndScale.dragSensitivity = 30;
        dragAndScale.scaleUnit = 0.1f;
        pinObj.AddComponent<BoxCollider2D>();
        DragAndScale.usefull = true;
    }

    void OnAlbumBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        // The album turns dragging back on when it hides.
        DragAndScale.usefull = false;
        albumObj.SetActive(true);
    }

    void OnSaveBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/camera_shutter");
        StartCoroutine(SavePhoto());
    }

    IEnumerator SavePhoto()
    {
        // The UI canvas is pushed back so the frame read holds only the decorated photo.
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        float planeDistance = canvas.planeDistance;
        canvas.planeDistance = 10000;
        yield return new WaitForEndOfFrame();
        Texture2D texture = Capture();
        canvas.planeDistance = planeDistance;

        byte[] bytes = texture.EncodeToJPG(90);
        // The save waits for the storage permission; a refusal is told only on Android.
        PluginManager.Instance.OnPermissionAction = delegate (bool value) {
            if (value)
            {
                PluginManager.Instance.sharePlugin.SaveImage("CrazyAnimalSelfie", bytes, bytes.Length);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                OnImageSaveFailed();
            }
        };
        PluginManager.Instance.permissiom.requestRuntimePermissions(101, (long)RuntimePermissionScript.PERMISSIONS.WRITE_EXTERNAL_STORAGE);
    }

    /// <summary>
    /// Reads the screen between the LeftBottom and RightTop markers, clamped to the screen, as the
    /// camera screens do.
    /// </summary>
    private Texture2D Capture()
    {
        Vector3 ori = Camera.main.WorldToScreenPoint(GameObject.Find("LeftBottom").transform.position);
        ori.x = ori.x < 0 ? 0 : ori.x;
        ori.y = ori.y < 0 ? 0 : ori.y;
        Vector3 end = Camera.main.WorldToScreenPoint(GameObject.Find("RightTop").transform.position);
        float width = end.x > Screen.width ? Screen.width - ori.x : end.x - ori.x;
        float height = end.y > Screen.height ? Screen.height - ori.y : end.y - ori.y;
        Texture2D texture = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(ori.x, ori.y, width, height), 0, 0, false);
        texture.Apply();
        return texture;
    }

    void OnImageSaveFailed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Fail to save. This app does not have the access to your photos or videos.");
    }

    /// <summary>
    /// Only the surprise box unlocks cards, and nothing else offers it: after a save it opens while
    /// a card is still locked.
    /// </summary>
    void OnImageSaveSuccessed()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Photo saved in album.");
        if (GameData.instance.getSurpriseIndex() < supriseCount)
        {
            UIManager.OpenSupriseNoticeScene(1.0f, true);
        }
    }
}
