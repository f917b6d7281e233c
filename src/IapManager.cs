/*
 * Tracks which paid packages and lockable content items the player owns. Ownership flags are kept
 * in PlayerPrefs, and a list of still-locked Goods is kept in memory. A single persistent instance
 * builds that list in Awake and subscribes to PluginManager's purchase and restore events. UI code
 * queries CheckRights or CheckADRights and starts purchases through BuyAll, BuyItems, BuyADs or
 * Restore. On a successful purchase or restore, SetBuy writes the flag, notifies listeners or
 * marks ads removed, and the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// One locked entry: the content type, its index within that type, and the product ID whose
/// purchase unlocks it.
/// </summary>
public class Goods
{
    public ItemType type;
    public bool isBuy = false;
    public int itemIdx = -1;
    public string iapId = string.Empty;

    public Goods(ItemType type, int itemIdx, string iapId, bool isBuy)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        this.iapId = iapId;
        this.isBuy = isBuy;
    }

}

public class IapManager : MonoBehaviour
{
    private static IapManager _inst = null;

    /// <summary>
    /// An entry being present means that content is still locked. CheckRights and SetRights search
    /// it by type and itemIdx.
    /// </summary>
    private List<Goods> allGoods = new List<Goods>();
    /// <summary>
    /// Invoked by SetBuy when the all package or the items package is recorded as bought.
    /// </summary>
    public UnityEngine.Events.UnityAction onPurchaseItemsSuccess;

    public static IapManager instance
    {
        get
        {
            // AddComponent runs Awake on the new object, and Awake stores it in _inst, so later
            // calls return that same instance.
            if (_inst == null)
            {
                GameObject obj = new GameObject("[IapManager]");
                return obj.AddComponent<IapManager>();
            }
            else
            {
                return _inst;
            }
        }
        set
        {
            _inst = value;
        }
    }

    /// <summary>
    /// True when the flag for either the all package or the no-ads package is set.
    /// </summary>
    public bool CheckADRights()
    {
        string all = GetIAPID("IAPID_ALL");
        string item = GetIAPID("IAPID_ITEMS");
        string noAD = GetIAPID("IAPID_NO_ADS");

        if (IsBuy(all) || IsBuy(noAD))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false when a locked entry has this type and itemIdx equal to idx + 1, otherwise
    /// true. Example: eBuildIn with idx 1 looks for itemIdx 2, which InitGoods adds unless
    /// unlocked, so the call gives false; idx 0 looks for itemIdx 1, which is never added, so it
    /// gives true.
    /// </summary>
    public bool CheckRights(ItemType type, int idx = -1)
    {
        if (allGoods != null)
        {
            foreach (var good in allGoods)
            {
                if (good.type == type && good.itemIdx == idx + 1)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Unlocks one item using the same idx + 1 match. It drops the entry and writes
    /// "&lt;type&gt;_&lt;itemIdx&gt;" = 1 so AddItemsGoods skips it on later rebuilds. Returns
    /// false when nothing matches.
    /// </summary>
    public bool SetRights(ItemType type, int idx = -1)
    {
        if (allGoods != null)
        {
            foreach (var good in allGoods)
            {
                if (good.type == type && good.itemIdx == idx + 1)
                {
                    allGoods.Remove(good);
                    PlayerPrefs.SetInt(type.ToString() + "_" + good.itemIdx.ToString(), 1);
                    Debug.Log("SetRights for " + type.ToString() + "_" + good.itemIdx.ToString());
                    // Returning right after Remove keeps the foreach from advancing over the list
                    // it just changed.
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Maps a logical key to a store product ID. Returns string.Empty when not on Android or for
    /// any other key.
    /// </summary>
    private string GetIAPID(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Reads the static int platformCode from the Android-side object. The value 32 selects
            // the first set of IDs, and any other value selects the second.
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            if (platformCode == 32)
            {
                if (key == "IAPID_ALL")
                {
                    return "com.pelmeren.animalsselfie.unlockall";
                }
                if (key == "IAPID_ITEMS")
                {
                    return "com.pelmeren.animalsselfie.decorations";
                }
                if (key == "IAPID_NO_ADS")
                {
                    return "com.pelmeren.animalsselfie.noads";
                }
            }
            else
            {
                if (key == "IAPID_ALL")
                {
                    return "com.pelmeren.animalselfies.unlockall";
                }
                if (key == "IAPID_ITEMS")
                {
                    return "com.pelmeren.animalselfies.decorations";
                }
                if (key == "IAPID_NO_ADS")
                {
                    return "com.pelmeren.animalselfies.noads";
                }
            }
        }
        return string.Empty;
    }



    /// <summary>
    /// Refuses with an alert when the all package is owned, or when both the items and no-ads
    /// packages are owned. Otherwise it starts a managed purchase whose outcome arrives through the
    /// events wired in InitIapCallback.
    /// </summary>
    public void BuyAll()
    {
        string all = GetIAPID("IAPID_ALL");
        string item = GetIAPID("IAPID_ITEMS");
        string noAD = GetIAPID("IAPID_NO_ADS");

        if (IsBuy(all) || (IsBuy(item) && IsBuy(noAD)))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(all, SkuType.Managed);
    }

    /// <summary>
    /// Refuses when the items package or the all package is already owned.
    /// </summary>
    public void BuyItems()
    {
        string item = GetIAPID("IAPID_ITEMS");
        string all = GetIAPID("IAPID_ALL");

        if (IsBuy(item) || IsBuy(all))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(item, SkuType.Managed);
    }

    /// <summary>
    /// Refuses when the no-ads package or the all package is already owned.
    /// </summary>
    public void BuyADs()
    {
        string noAD = GetIAPID("IAPID_NO_ADS");
        string all = GetIAPID("IAPID_ALL");

        if (IsBuy(noAD) || IsBuy(all))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(noAD, SkuType.Managed);
    }

    public void Restore()
    {
        PluginManager.Instance.RestoreAllPurchases();
    }

    /// <summary>
    /// A second instance destroys its own GameObject before InitIapCallback, so the PluginManager
    /// events get only one set of handlers. DontDestroyOnLoad keeps the instance and its
    /// subscriptions across scene loads.
    /// </summary>
    void Awake()
    {
        if (_inst != null)
        {
            Destroy(this.gameObject);
            return;
        }
        _inst = this;
        GameObject.DontDestroyOnLoad(this.gameObject);
        InitGoods();
        InitIapCallback();
    }

    /// <summary>
    /// Rebuilds the locked list from PlayerPrefs. If everything is owned it stays empty, so every
    /// CheckRights call returns true. Otherwise it adds an eAll entry, then the per-type item
    /// entries unless the items package is owned, then an eNoADs entry unless the no-ads package is
    /// owned.
    /// </summary>
    void InitGoods()
    {
        string all = GetIAPID("IAPID_ALL");
        string item = GetIAPID("IAPID_ITEMS");
        string noAD = GetIAPID("IAPID_NO_ADS");

        allGoods.Clear();
        if (IsBuy(all) || (IsBuy(item) && IsBuy(noAD)))
        {
            return;
        }

        Goods good = new Goods(ItemType.eAll, -1, GetIAPID("IAPID_ALL"), false);
        allGoods.Add(good);

        if (!IsBuy(item))
        {
            // These are the stored itemIdx values that start locked for each type. Callers of
            // CheckRights and SetRights pass the value minus one.
            int[] arrayAnimalBuildIn = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayDIYFilter = new int[] { 3, 5, 7, 9, 11 };
            int[] arrayDIYEyeshadow = new int[] { 3, 5, 7, 9, 11, 13 };
            int[] arrayDIYRouge = new int[] { 3, 5, 7, 9, 11, 13 };
            int[] arrayDIYBlusher = new int[] { 3, 5, 7, 9, 11, 13, 15, 17 };
            int[] arrayDIYHeadWear = new int[] { 3, 5, 7, 9, 11, 13, 15, 17 };
            int[] arrayDIYNose = new int[] { 3, 5, 7, 9, 11, 13, 15, 17 };
            int[] arrayDecorationParticle = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayDecorationPhotoFrame = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayDecorationPaper = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayDecorationText = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayNewFaceColor = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayNewFacePattern = new int[] { 2, 4, 6, 8, 10, 12 };
            int[] arrayNewFaceNose = new int[] { 2, 4, 6, 8, 10, 12, 14, 16, 18, 20 };
            int[] arrayNewFaceSticker = new int[] { 2, 4, 6, 8, 10, 12, 14 };

            AddItemsGoods(ItemType.eBuildIn, arrayAnimalBuildIn);
            AddItemsGoods(ItemType.eDiyFaceFilter, arrayDIYFilter);
            AddItemsGoods(ItemType.eDiyEyeShadow, arrayDIYEyeshadow);
            AddItemsGoods(ItemType.eDiyRouge, arrayDIYRouge);
            AddItemsGoods(ItemType.eDiyBlusher, arrayDIYBlusher);
            AddItemsGoods(ItemType.eDiyHeadWear, arrayDIYHeadWear);
            AddItemsGoods(ItemType.eDiyNose, arrayDIYNose);
            AddItemsGoods(ItemType.eDecorationParticle, arrayDecorationParticle);
            AddItemsGoods(ItemType.eDecorationPhotoFrame, arrayDecorationPhotoFrame);
            AddItemsGoods(ItemType.eDecorationPaper, arrayDecorationPaper);
            AddItemsGoods(ItemType.eDecorationText, arrayDecorationText);
            AddItemsGoods(ItemType.eNewFaceColor, arrayNewFaceColor);
            AddItemsGoods(ItemType.eNewFacePattern, arrayNewFacePattern);
            AddItemsGoods(ItemType.eNewFaceNose, arrayNewFaceNose);
            AddItemsGoods(ItemType.eNewFaceSticker, arrayNewFaceSticker);
        }

        if (!IsBuy(noAD))
        {
            Goods NoADs = new Goods(ItemType.eNoADs, -1, noAD, false);
            allGoods.Add(NoADs);
        }
    }

    private void InitIapCallback()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
        PluginManager.Instance.OnPurchaseCancelledEvent += OnPurchaseCancelled;
        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
        PluginManager.Instance.OnRestoreCancelledEvent += OnRestoreCancelled;
        PluginManager.Instance.OnNoRestoreEvent += OnNoRestore;
        PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
    }

    #region API
    /// <summary>
    /// A missing key reads as 0. Any nonzero stored value counts as bought.
    /// </summary>
    private bool IsBuy(string iapId)
    {
        bool hasBuy = false;

        if (PlayerPrefs.GetInt(iapId, 0) == 0)
        {
            hasBuy = false;
        }
        else
        {
            hasBuy = true;
        }

        return hasBuy;
    }

    /// <summary>
    /// The ID is compared against GetIAPID results, so the all package takes both branches below:
    /// it fires onPurchaseItemsSuccess and also sets IsAdRemovedByIAP.
    /// </summary>
    private void SetBuy(string iapId)
    {
        PlayerPrefs.SetInt(iapId, 1);


        if (iapId == GetIAPID("IAPID_ALL") || iapId == GetIAPID("IAPID_ITEMS"))
        {
            if (onPurchaseItemsSuccess != null)
            {
                onPurchaseItemsSuccess();
            }
        }
        //NoAD or all
        if (iapId == GetIAPID("IAPID_ALL") || iapId == GetIAPID("IAPID_NO_ADS"))
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }
    }

    #endregion

    /// <summary>
    /// Adds an entry, tied to the items product ID, for each index whose
    /// "&lt;type&gt;_&lt;index&gt;" flag is not 1. Example: with eDiyNose_5 set to 1, eDiyNose gets
    /// entries 3, 7, 9, 11, 13, 15 and 17.
    /// </summary>
    private void AddItemsGoods(ItemType type, int[] items)
    {
        Goods good = null;
        for (int i = 0; i < items.Length; i++)
        {
            int ret = PlayerPrefs.GetInt(type.ToString() + "_" + items[i].ToString());
            if (ret != 1)
            {
                good = new Goods(type, items[i], GetIAPID("IAPID_ITEMS"), false);
                allGoods.Add(good);
            }
        }
    }

    #region IAP callbacks


    /// <summary>
    /// After the flag is written, the locked list is rebuilt so the newly owned content no longer
    /// counts as locked.
    /// </summary>
    private void OnPurchaseSuccess(string iapId)
    {
        SetBuy(iapId);
        PluginManager.Instance.internalSDk.popAlertDialog("Thank you for your purchase.");
        allGoods.Clear();
        InitGoods();
    }

    private void OnPurchaseFailed(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase failed.");
    }

    private void OnPurchaseCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Your purchase was canceled. No purchase was made and your account was not charged.");
    }

    private void OnRestoreFailed(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..");
    }

    /// <summary>
    /// Each ID returned by the store query goes through SetBuy. A null or empty result is reported
    /// as having no records. The list is rebuilt in both cases.
    /// </summary>
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string productId = iapIds[i];
                SetBuy(productId);
            }
            PluginManager.Instance.internalSDk.popAlertDialog("Your content has been restored!");
        }
        else
        {
            PluginManager.Instance.internalSDk.popAlertDialog("No purchase record has been found.");
        }
        allGoods.Clear();
        InitGoods();
    }

    /// <summary>
    /// Per-item restore events change nothing here. Ownership is applied in OnRestoreQuerySuccess.
    /// </summary>
    private void OnRestoreSuccess(string iapId)
    {
    }

    private void OnRestoreCancelled(string iapId)
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry, restore transaction failed !");
    }

    private void OnNoRestore()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry! It looks like you haven't purchased anything yet.");
    }

    private void OnProductRequestBegin()
    {
    }

    private void OnProductRequestEnd()
    {
    }
    #endregion

    private void OnProductsNotReady()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase not ready.");
    }
}
