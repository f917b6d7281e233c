using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The new-face painter's screen: four tool buttons, the item bar of the tool chosen, the album,
/// save and back. NewFacePattern adds itself to onClickItem and does the painting.
/// </summary>
public class NewFaceFilterUI : MonoBehaviour
{
    public UnityAction<Transform, FilterItemType, int, bool> onClickItem;
    // Set in the scene: the painter whose parts are saved, and the album panel (inactive).
    public NewFacePattern newFacePattern;
    public GameObject photoAlbumObj;

    private FilterItemType[] tools = { FilterItemType.eColor, FilterItemType.ePattern, FilterItemType.eNose, FilterItemType.eSticker };
    private ItemType[] rightTypes = { ItemType.eNewFaceColor, ItemType.eNewFacePattern, ItemType.eNewFaceNose, ItemType.eNewFaceSticker };
    private string[] toolNames = { "color", "pattern", "nose", "sticker" };
    private int tool = 0;

    private Transform scrollRect;
    private Transform itemsParent;
    private Transform scrollItem;

    void Awake()
    {
        for (int i = 0; i < tools.Length; i++)
        {
            int t = i;
            transform.Find("Tools/btn_" + toolNames[i]).GetComponent<Button>().onClick.AddListener(() => OnToolBtn(t));
        }
        transform.Find("btn_save").GetComponent<Button>().onClick.AddListener(OnSaveBtn);
        transform.Find("btn_back").GetComponent<Button>().onClick.AddListener(OnBackBtn);
        transform.Find("btn_album").GetComponent<Button>().onClick.AddListener(OnAlbumBtn);

        scrollRect = transform.Find("ItemView/ScrollRect");
        itemsParent = scrollRect.GetComponent<ScrollRect>().content;
        scrollItem = scrollRect.Find("Item");
        scrollItem.gameObject.SetActive(false);
    }

    void Start()
    {
        // The colour bar shows first; the painter's tool is set by the first button or item.
        InitItems();
    }

    void OnToolBtn(int index)
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        tool = index;
        InitItems();
        // -1: the painter switches its tool and keeps the item it had.
        if (onClickItem != null)
        {
            onClickItem(transform.Find("Tools/btn_" + toolNames[index]), tools[index], -1, false);
        }
    }

    /// <summary>
    /// Rebuilds the bar for the tool: items named 1, 2, ... while their icons exist. Rights and
    /// locks take the index from 0, as the goods list counts them.
    /// </summary>
    void InitItems()
    {
        UIManager.DestroyChildren(itemsParent);
        int idx = 1;
        Sprite icon;
        while ((icon = Resources.Load<Sprite>("NewFaceFilter/Icons/" + toolNames[tool] + "_" + idx)) != null)
        {
            GameObject go = Instantiate(scrollItem.gameObject);
            Transform tran = go.transform;
            tran.SetParent(itemsParent);
            tran.localScale = Vector3.one;
            go.name = idx + "";
            go.SetActive(true);
            tran.Find("Icon").GetComponent<Image>().sprite = icon;
            ScrollRectItemClickHandle handle = go.GetComponent<ScrollRectItemClickHandle>();
            if (handle == null)
            {
                handle = go.AddComponent<ScrollRectItemClickHandle>();
            }
            handle.popCanvas = transform.parent.Find("popupCanvas");
            handle.onClickItem = OnClickItem;
            handle.InitLock(rightTypes[tool], idx - 1);
            idx++;
        }
        GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = itemsParent.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2((idx - 1) * (grid.cellSize.x + grid.spacing.x) + grid.padding.left + grid.padding.right, grid.cellSize.y);
    }

    void OnClickItem(Transform item)
    {
        int index = int.Parse(item.name);
        bool canUse = IapManager.instance.CheckRights(rightTypes[tool], index - 1);
        // A locked item is clicked again once a reward or purchase unlocks it.
        item.GetComponent<ScrollRectItemClickHandle>().clicked = !canUse;
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Click");
        if (onClickItem != null)
        {
            onClickItem(item, tools[tool], index, canUse);
        }
    }

    void OnAlbumBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        // The album turns dragging back on when it closes.
        DragAndScale.usefull = false;
        photoAlbumObj.SetActive(true);
    }

    void OnBackBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/Button Click 2");
        UIManager.OpenTakingPhotoOfDIY(0f, true);
    }

    void OnSaveBtn()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/SoundEffects/camera_shutter");
        UIManager.instance.LockScreen(1f);
        StartCoroutine(SaveNewFace());
    }

    /// <summary>
    /// Renders the painter once and cuts out each part at its frame's size (the DIY camera places
    /// the ear by the frame's layout), and the icon between the lb and rt markers.
    /// </summary>
    IEnumerator SaveNewFace()
    {
        yield return new WaitForEndOfFrame();
        NewFacePath path = GameData.instance.createNewFacePath(GameData.instance.currentNewFaceFilterIndex);
        Camera camera = Camera.main;
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = rt;
        camera.Render();
        RenderTexture.active = rt;
        NewFacePattern p = newFacePattern;
        savePart(p.faceFrameObj, path.face);
        savePart(p.earFrameObj, path.ear);
        savePart(p.noseFrameObj, path.nose);
        savePart(p.eyeFrameObj, path.eye);
        Texture2D icon = capture(p.lb.transform.position, p.rt.transform.position);
        TextureScaler.scale(icon, icon.width * 128 / icon.height, 128);
        File.WriteAllBytes(path.faceIcon, icon.EncodeToPNG());
        RenderTexture.active = null;
        camera.targetTexture = null;
        Debug.Log("New face saved: " + path.faceIcon);
        UIManager.OpenTakingPhotoOfDIY(0f, true);
    }

    void savePart(GameObject frameObj, string file)
    {
        // A mask without this part has no frame.
        if (frameObj == null)
        {
            return;
        }
        SpriteRenderer frame = frameObj.GetComponent<SpriteRenderer>();
        Texture2D tex = capture(frame.bounds.min, frame.bounds.max);
        TextureScaler.scale(tex, frame.sprite.texture.width, frame.sprite.texture.height);
        File.WriteAllBytes(file, tex.EncodeToPNG());
    }

    Texture2D capture(Vector3 min, Vector3 max)
    {
        Vector3 a = Camera.main.WorldToScreenPoint(min);
        Vector3 b = Camera.main.WorldToScreenPoint(max);
        Texture2D tex = new Texture2D((int)(b.x - a.x), (int)(b.y - a.y), TextureFormat.ARGB32, false);
        tex.ReadPixels(new Rect(a.x, a.y, tex.width, tex.height), 0, 0);
        tex.Apply();
        return tex;
    }
}
