/*
 * Adds lock and unlock behaviour to a toggle item in a scroll list. InitLock records the item's
 * type and index and adds a lock overlay when rights are missing; switching the toggle on may
 * start a reward ad. Purchase and ad events from the IapManager and PluginManager singletons
 * remove the overlay and grant rights, and static fields remember the last clicked item so that
 * only it reacts to ad callbacks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollRectItemClickHandle : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance: the type and index of the item most recently switched on, which
    /// both ad handlers compare against.
    /// </summary>
    static ItemType curClickedType;
    static int curClickedItemIdx = -100;
    Toggle toggle;
    private ItemType type;
    static string lockName = "[LOCK]";
    public UnityAction<Transform> onClickItem;
    public bool clicked;
    public Transform popCanvas;
    public static GameObject lockPrefab;
    private int itemIdx = -100;
    void Awake()
    {
        toggle = transform.GetComponent<Toggle>();
        if (toggle != null)
        {
            // Without a Toggle component no listener is added, so clicks never reach
            // OnToggleClick.
            toggle.onValueChanged.AddListener(OnToggleClick);
        }
    }
    void Start()
    {
        IapManager.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;
        PluginManager.Instance.OnAdsRemoveHandler += OnCloseVedio;
        PluginManager.Instance.OnAdsRewardHandler += OnRewardShowed;
    }
    void OnToggleClick(bool isOn)
    {
        if (isOn)
        {

            curClickedType = type;
            Debug.Log("curClickedType:::" + curClickedType);
            curClickedItemIdx = itemIdx;
            if (onClickItem != null)
            {
                onClickItem(transform);
            }

            // For an item without rights that has popCanvas set, shows an offline alert or
            // requests a reward ad; the ad's callback unlocks only when it reports true.
            if (!IapManager.instance.CheckRights(type, itemIdx) && popCanvas != null)
            {
                if (!PluginManager.netAvailable)
                {
                    PluginManager.Instance.internalSDk.popAlertDialog("Unlocking requires an internet connection yet it seems like you are not connected to the internet. Please check your settings or try again later.");
                }
                else
                {
                    PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(flag =>
                {
                    if (flag)
                    {
                        UnLock();
                    }
                });
                }

                return;

            }
        }
    }

    void UnLock()
    {
        // Finds the overlay by the name InitLock gave it; rights are set even when no overlay is
        // present.
        Transform lockTrans = transform.Find(lockName);
        if (lockTrans != null)
        {
            Destroy(lockTrans.gameObject);
        }
        IapManager.instance.SetRights(type, itemIdx);
    }

    public void InitLock(ItemType type, int itemIdx)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        if (!IapManager.instance.CheckRights(type, itemIdx))
        {
            if (lockPrefab == null)
            {
                // Loaded once and cached in the static field for all items.
                lockPrefab = Resources.Load<GameObject>("Prefabs/Lock");
            }
            RectTransform lockTrans = Instantiate(lockPrefab).GetComponent<RectTransform>();
            lockTrans.name = lockName;
            lockTrans.SetParent(transform);
            lockTrans.localScale = Vector3.one;
            lockTrans.anchoredPosition = new Vector2(0, 10);
        }
    }

    public void OnPurchaseItemSuccess()
    {
        UnLock();
    }
    public void OnCloseVedio(AdType adType)
    {
        // Acts only for the last clicked item while showingVideoAds is set, then clears that flag
        // so later ad events are ignored; onClickItem is replayed once when clicked is set.
        if (adType == AdType.AdTypeInterstitialAds && type == curClickedType && itemIdx == curClickedItemIdx && GameData.instance.showingVideoAds)
        {
            UnLock();
            GameData.instance.showingVideoAds = false;
            if (onClickItem != null && clicked == true)
            {
                onClickItem(transform);
                clicked = false;
            }
        }
    }
    public void OnRewardShowed(string adName, int amount, bool isSkipped)
    {
        if (type == curClickedType && itemIdx == curClickedItemIdx && GameData.instance.showingVideoAds)
        {
            UnLock();
            GameData.instance.showingVideoAds = false;
            if (onClickItem != null && clicked == true)
            {
                onClickItem(transform);
                clicked = false;
            }
        }
    }

    void OnDestroy()
    {
        // The singletons outlive this item, so handlers left attached would keep calling into a
        // destroyed object.
        IapManager.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;
        Debug.Log("ScrollRectItemClickHandle.Start2: " + IapManager.instance.onPurchaseItemsSuccess);
        PluginManager.Instance.OnAdsRemoveHandler -= OnCloseVedio;
        PluginManager.Instance.OnAdsRewardHandler -= OnRewardShowed;
    }
}
