/*
 * Keeps one persistent game object that fronts the native ad, purchase, rating, news, share,
 * analytics, permission and internal helper plugins, and turns their string messages into C#
 * events and flags. Most plugin scripts are built lazily on first use and given this object's
 * name, so the native side can reach the handler methods here by name. Most handlers parse a JSON
 * message, update a dictionary or flag, then raise the matching event. Ad state lives in per-type
 * loaded and shown dictionaries, and the reward flow adds one pending callback plus a status that
 * lets an interstitial stand in for a rewarded ad.
 */
using cross_platform_api_ext;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Plugin_Ext
{
    /// <summary>
    /// Reached through Instance; Awake destroys any extra copy, so one component survives scene
    /// loads and keeps its coroutine, flags and plugin objects.
    /// </summary>
    public class PluginManager : MonoBehaviour
    {
        /// <summary>
        /// Public so it can be set in the Inspector, and read only by CheckIfBannerCanShow.
        /// </summary>
        public int showBannerSceneIdx = 1;
        /// <summary>
        /// Cached copy of the PlayerPrefs entry under keyForAdRemovedByIAP, which is written as 1.
        /// Any stored value above 0 reads back as removed.
        /// </summary>
        bool m_isAdRemovedByIAP;
        string keyForAdRemovedByIAP = "IsAdRemovedByIAP";
        static PluginManager m_instance;
        MoreGameManagerScript m_moreGamePage;


        bool m_newsblastIsShow;
        NewsBlastScript m_newsBlast;

        bool m_isShowRate;
        RateToolScript m_rateTool;

        InternalSDKManagerScript m_internalSDk;

        AdsManagerScript m_adsPlugin;
        /// <summary>
        /// Starts at RequestRewardAdStatusNode, the enum's zero value. It is set to Crossing only
        /// while an interstitial stands in for a rewarded ad.
        /// </summary>
        RequestRewardAdStatus _requestingRewardAdStatus;


        bool m_isIap;
        IAPScript m_iapPlugin;

        ShareControllerScript m_sharePlugin;

        AnalyticsSDKScript m_analyticsPlugin;

        public System.Action<bool> OnPermissionAction;
        RuntimePermissionScript m_permissiom;



        #region iphone ad, iap, share
        /// <summary>
        /// Keyed by ad type. A missing key counts as not loaded, and the entry is set false again
        /// on failure or when the ad closes.
        /// </summary>
        private Dictionary<AdType, bool> m_adsLoadedKV = new Dictionary<AdType, bool>();
        /// <summary>
        /// True between the expanded and collapsed messages for a type, that is, while that ad is
        /// on screen.
        /// </summary>
        private Dictionary<AdType, bool> m_adsShowedKV = new Dictionary<AdType, bool>();
        private Dictionary<AdType, bool> m_adHid = new Dictionary<AdType, bool>();

        public static bool netAvailable
        {
            get
            {
                // Any reachability other than NotReachable counts, so this reports a route to the
                // network, not a working connection.
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }
        public static bool isWifi
        {
            get
            {
                // LocalAreaNetwork is Unity's value for Wi-Fi or cable, as opposed to a carrier
                // data network.
                return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }
        public bool IsAdRemovedByIAP
        {
            get
            {
                return m_isAdRemovedByIAP;
            }
            set
            {
                // Only true is stored; setting false is ignored, so once ads are removed the flag
                // stays on across launches. Save flushes the entry to disk right away, and
                // RemoveAllAds clears every ad type at once.
                if (value == true)
                {
                    m_isAdRemovedByIAP = value;
                    PlayerPrefs.SetInt(keyForAdRemovedByIAP, 1);
                    PlayerPrefs.Save();
                    RemoveAllAds();
                }
            }
        }
        #endregion

        //init
        public static PluginManager Instance
        {
            get
            {
                // AddComponent runs Awake at once, which stores m_instance. The new component is
                // returned here, and later calls take the cached field.
                if (m_instance == null)
                {
                    GameObject obj = new GameObject("[PluginManager]");
                    return obj.AddComponent<PluginManager>();
                }

                return m_instance;
            }
        }

        void Awake()
        {
            // A second copy, from a scene that holds its own PluginManager or from a second
            // Instance call during setup, removes its whole game object, so the first instance
            // keeps its state.
            if (m_instance)
            {
                Destroy(gameObject);
                return;
            }

            name = "[PluginManager]";

            m_instance = this;

            // The object must outlive scene changes, because the banner check compares the active
            // scene index over time.
            DontDestroyOnLoad(gameObject);

            // GetInt's default of 0 means a fresh install starts with ads enabled.
            m_isAdRemovedByIAP = PlayerPrefs.GetInt(keyForAdRemovedByIAP, 0) > 0;

            if (!IsAdRemovedByIAP)
            {
                SetAdHidden(AdType.AdTypeBannerAds, true);
                // Started by name, so the coroutine can be stopped by that same string.
                StartCoroutine("CheckIfBannerCanShow");
            }
            else
            {

            }

            // Runs on every platform; off Android the Java calls are expected to fail and are only
            // logged.
            notifyUnityIsReady();


        }

        private void notifyUnityIsReady()
        {
            try
            {
                // The ads plugin is created and given this object's name before the activity is
                // told Unity is ready, so the native side already has a target for its ad
                // callbacks.
                if (m_adsPlugin == null)
                {
                    m_adsPlugin = new AdsManagerScript();
                    m_adsPlugin.SetGameObjectName(gameObject.name);
                }
                // Reads the static actInstance field of the launch activity and calls its
                // unityIsReady method.
                AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.common.android.LaunchActivity");
                AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("actInstance");
                currentActivity.Call("unityIsReady");
            }
            catch (Exception)
            {
                // Any exception from the Java bridge is swallowed here, so Awake still finishes on
                // platforms without it.
                Debug.Log("Something is wrong while atempt to notify unity is ready ");
            }
        }

        /// <summary>
        /// Polls every 0.5 s until the active scene's build index reaches showBannerSceneIdx. With
        /// the default of 1, scene 0 never shows the banner, and the first scene with index 1 or
        /// higher shows it once, then the coroutine ends; it also ends once ads are removed.
        /// </summary>
        IEnumerator CheckIfBannerCanShow()
        {
            if (IsAdRemovedByIAP)
                yield return null;
            while (!IsAdRemovedByIAP)
            {
                // For example, with showBannerSceneIdx 1, a loading scene at index 0 keeps
                // looping, and loading the scene at index 2 shows the banner.
                if (SceneManager.GetActiveScene().buildIndex >= showBannerSceneIdx)
                {
                    SetAdHidden(AdType.AdTypeBannerAds, false);
                    // Shows the banner through the lazy adsPlugin property, which creates the
                    // plugin if Awake did not.
                    adsPlugin.ShowAd((int)AdType.AdTypeBannerAds);
                    yield break;
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        //More Game
        public MoreGameManagerScript moreGame
        {
            get
            {
                if (m_moreGamePage == null)
                {
                    m_moreGamePage = new MoreGameManagerScript();
                }
                return m_moreGamePage;
            }
        }

        //News Blast
        public bool newsblastIsShow
        {
            get
            {
                return m_newsblastIsShow;
            }
        }
        public NewsBlastScript newsBlast
        {
            get
            {
                if (m_newsBlast == null)
                {
                    m_newsBlast = new NewsBlastScript();
                    m_newsBlast.SetGameObjectNameForNB(gameObject.name);
                }
                return m_newsBlast;
            }
        }


        /// <summary>
        /// Called by message from the native news view. The four handlers below only toggle
        /// m_newsblastIsShow.
        /// </summary>
        void NBViewDidShow()
        {
            m_newsblastIsShow = true;

        }
        void NBViewDidNotShow()
        {
            m_newsblastIsShow = false;
        }
        void NBViewDidClickCancel()
        {
            m_newsblastIsShow = false;

        }
        void viewDidClickOK()
        {
            m_newsblastIsShow = false;

        }




        //Rate Us callback
        public bool isShowRate
        {
            get
            {
                return m_isShowRate;
            }
        }
        public RateToolScript rateTool
        {
            get
            {
                if (m_rateTool == null)
                {
                    m_rateTool = new RateToolScript();
                    m_rateTool.SetGameObjectNameForRT(gameObject.name);
                }
                return m_rateTool;
            }
        }

        public void RateUs()
        {
            // The rating request goes through the internal SDK, while HasRated asks the rate tool,
            // so the two are separate plugin objects.
            Instance.internalSDk.rateUs();
        }
        public bool HasRated()
        {
            return rateTool.HasRated();
        }

        void willShowStoreProductViewController()
        {
            m_isShowRate = true;
        }

        void dismissedStoreProductViewController()
        {
            m_isShowRate = false;
        }

        System.Action<string> m_networkCheckCallBack;
        /// <summary>
        /// The phone answers the network check by message (OnNetworkCheck); off the phone the check
        /// answers false at once, and the callback is called at once with that answer.
        /// </summary>
        public void AddNetworkCheckCallBack(System.Action<string> callBack)
        {
            // Only one callback is kept; a later call replaces the earlier one before any answer
            // arrives.
            m_networkCheckCallBack = callBack;
            bool available = internalSDk.checkNetworkAvailable();
            // On iPhone and Android the answer comes later through OnNetworkCheck; elsewhere the
            // value from the internal SDK is passed on at once as the string "True" or "False".
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
                callBack(available.ToString());
        }
        /// <summary>
        /// Passes the native answer through as the raw message string, and does nothing if no
        /// callback was registered.
        /// </summary>
        void OnNetworkCheck(string message)
        {
            if (m_networkCheckCallBack != null)
                m_networkCheckCallBack(message);
        }

        //Internal SDK
        public InternalSDKManagerScript internalSDk
        {
            get
            {
                if (m_internalSDk == null)
                {
                    m_internalSDk = new InternalSDKManagerScript();
                    m_internalSDk.setGameObjectNameForInternal(gameObject.name);
                }
                return m_internalSDk;
            }
        }

        //Ad Plugins
        public AdsManagerScript adsPlugin
        {
            get
            {
                if (m_adsPlugin == null)
                {
                    m_adsPlugin = new AdsManagerScript();
                    m_adsPlugin.SetGameObjectName(gameObject.name);
                }
                return m_adsPlugin;
            }
        }
        #region Ad call back
        /// <summary>
        /// Each event receives the AdType decoded from the "ad_type" integer of the native JSON
        /// message.
        /// </summary>
        public event System.Action<AdType> OnAdsLoadedHandler;
        public event System.Action<AdType> OnAdsFailedHandler;
        public event System.Action<AdType> OnAdsShowHandler;
        public event System.Action<AdType> OnAdsRemoveHandler;
        /// <summary>
        /// Arguments are the item name, the amount and whether the ad was skipped; a crossed
        /// interstitial reports ("RewardCross", 1, false).
        /// </summary>
        public event System.Action<string, int, bool> OnAdsRewardHandler;

        /// <summary>
        /// Tries a rewarded ad first. Otherwise it shows an interstitial and marks the crossing
        /// state, so that closing that interstitial is reported as a reward. Returns false and
        /// shows an alert when neither ad is loaded. callBack is told whether the reward came.
        /// </summary>
        public bool ShowRewardAdOrShowCrossIfRewardNotReady(System.Action<bool> callBack)
        {
            // Stored before any branch, so an earlier pending callback is dropped without being
            // called.
            m_rewardCallBack = callBack;
            if (CheckAdIsLoaded(AdType.AdTypeRewardedAds))
            {
                Debug.Log("CheckAdIsLoaded(AdType.AdTypeRewardedAds)");
                adsPlugin.ShowAd((int)AdType.AdTypeRewardedAds);
                return true;
            }
            Debug.Log("Reward ad not ready, request cross");
            if (CheckAdIsLoaded(AdType.AdTypeInterstitialAds))
            {
                adsPlugin.ShowAd((int)AdType.AdTypeInterstitialAds);
                // Set after ShowAd. When the interstitial later closes, OnAdsCollapsed reports it
                // as rewarded; if it fails, OnAdsFailed reports no reward.
                _requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusCrossing;
                return true;
            }
            Debug.Log("Reward ad not ready, show tips");
            internalSDk.popAlertDialog("Please check your internet & try later!");
            // Called at once here, so the caller learns of the failure both from the false return
            // and from the callback.
            RewardCallBack(false);
            return false;
        }
        /// <summary>
        /// Holds at most one pending reward callback, and RewardCallBack is the only path that
        /// fires it.
        /// </summary>
        System.Action<bool> m_rewardCallBack;
        void RewardCallBack(bool rewarded)
        {
            // The field is cleared before the call, so each callback fires at most once, and a
            // callback that starts a new reward request keeps its new callback. For example,
            // OnRewarded with isskipped 0 calls back true, and the collapse message that follows
            // finds the field null and does nothing.
            System.Action<bool> callBack = m_rewardCallBack;
            m_rewardCallBack = null;
            if (callBack != null)
                callBack(rewarded);
        }


        public bool CheckAdIsLoaded(AdType type)
        {
            if (m_adsLoadedKV.ContainsKey(type) && m_adsLoadedKV[type] == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Banners are skipped, so this answers whether a full-screen ad type is currently shown.
        /// </summary>
        public bool CheckScreenAdIsShowed()
        {
            foreach (AdType key in m_adsShowedKV.Keys)
            {
                if (key != AdType.AdTypeBannerAds && m_adsShowedKV[key] == true)
                    return true;
            }
            return false;
        }
        public void SetAdHidden(AdType adType, bool isHidden)
        {
        }
        /// <summary>
        /// Returns the stored hidden flag for the type, or defaultValue when none is stored.
        /// </summary>
        public bool GetAdIsHidden(AdType adType, bool defaultValue)
        {
            if (m_adHid.ContainsKey(adType))
            {
                return m_adHid[adType];
            }
            return defaultValue;
        }

        public bool CheckAdIsShowed(AdType type)
        {
            if (m_adsShowedKV.ContainsKey(type) && m_adsShowedKV[type] == true)
            {
                return true;
            }
            return false;
        }

        void OnAdsLoaded(string message)
        {
            Debug.Log("OnAdsLoaded: " + message);
            // Native messages carry the ad type as an integer under "ad_type", cast straight to
            // AdType.
            AdType type = (AdType)JSON.Parse(message).AsObject["ad_type"].AsInt;
            m_adsLoadedKV[type] = true;

            if (OnAdsLoadedHandler != null)
            {
                OnAdsLoadedHandler(type);
            }
        }
        void OnAdsFailed(string message)
        {
            Debug.Log("OnAdsFailed: " + message);
            AdType type = (AdType)JSON.Parse(message).AsObject["ad_type"].AsInt;
            // Marking the type unloaded keeps CheckAdIsLoaded from offering an ad that failed.
            m_adsLoadedKV[type] = false;

            if (type == AdType.AdTypeInterstitialAds && _requestingRewardAdStatus == RequestRewardAdStatus.RequestRewardAdStatusCrossing)
            {
                _requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusFailed;
                RewardCallBack(false);
            }

            if (OnAdsFailedHandler != null)
            {
                OnAdsFailedHandler(type);
            }
        }
        void OnAdsCollapsed(string message)
        {
            Debug.Log("OnAdsCollapsed: " + message);
            AdType type = (AdType)JSON.Parse(message).AsObject["ad_type"].AsInt;
            // A shown ad counts as used, so the type stays unloaded until the next OnAdsLoaded
            // message.
            m_adsLoadedKV[type] = false;
            m_adsShowedKV[type] = false;

            if (type == AdType.AdTypeInterstitialAds && _requestingRewardAdStatus == RequestRewardAdStatus.RequestRewardAdStatusCrossing)
            {
                RewardCallBack(true);
                _requestingRewardAdStatus = RequestRewardAdStatus.RequestRewardAdStatusNode;
                if (OnAdsRewardHandler != null)
                {
                    OnAdsRewardHandler("RewardCross", 1, false);
                }
            }
            // If OnRewarded arrived first, the callback is already cleared and this does nothing.
            // If the ad closes with no reward message, the caller gets false.
            if (type == AdType.AdTypeRewardedAds)
                RewardCallBack(false); // closed without a reward

            if (OnAdsRemoveHandler != null)
            {
                OnAdsRemoveHandler(type);
            }

        }
        void OnAdsExpanded(string message)
        {
            AdType type = (AdType)JSON.Parse(message).AsObject["ad_type"].AsInt;
            m_adsShowedKV[type] = true;
            if (OnAdsShowHandler != null)
            {
                OnAdsShowHandler(type);
            }

        }
        void OnAdsClicked(string message)
        {
            // Prints only the decoded ad type number and raises no event.
            print(JSON.Parse(message).AsObject["ad_type"].AsInt);
        }

        void OnRewarded(string message)
        {
            // The message has "amount" and "isskipped" integers, and an optional "item_name".
            JSONClass msg = JSON.Parse(message).AsObject;
            string mes = string.Empty;
            if (msg.ContainKey("item_name"))
            {
                // item_name is added to the log line only when present. The event below reads it
                // either way.
                mes += msg["item_name"].ToString() + "   ";
            }
            mes += (msg["amount"].AsInt + "   ");
            mes += msg["isskipped"].AsInt;
            print(mes);
            // isskipped 0 means the reward was earned, and any other value means it was not.
            RewardCallBack(msg["isskipped"].AsInt == 0);

            if (OnAdsRewardHandler != null)
            {
                // The third event argument is the skipped flag, the opposite of what the callback
                // received.
                OnAdsRewardHandler((string)msg["item_name"], msg["amount"].AsInt, msg["isskipped"].AsInt > 0);
            }
        }

        public void RemoveAllAds()
        {
            // Covers the four ad types this class knows of, including MobiCore ads, which no other
            // method here touches.
            adsPlugin.RemoveAd((int)AdType.AdTypeBannerAds);
            adsPlugin.RemoveAd((int)AdType.AdTypeInterstitialAds);
            adsPlugin.RemoveAd((int)AdType.AdTypeMobiCoreAds);
            adsPlugin.RemoveAd((int)AdType.AdTypeRewardedAds);
        }
        #endregion


        //IAP Plugin
        public bool isIap
        {
            // True while a product request is running, and for one second after it ends.
            get
            {
                return m_isIap;
            }
        }
        #region Iap

        public IAPScript iapPlugin
        {
            get
            {
                if (m_iapPlugin == null)
                {
                    m_iapPlugin = new IAPScript();
                    m_iapPlugin.SetGameObjectNameForIAP(gameObject.name);
                }
                return m_iapPlugin;
            }
        }

        #region callback
        /// <summary>
        /// Raised with null when the restore query returns an empty message, and otherwise with the
        /// product ids.
        /// </summary>
        public event System.Action<string[]> OnRestoreQuerySuccessEvent;

        public event System.Action<string> OnRestoreSuccessEvent;

        public event System.Action<string> OnRestoreCancelledEvent;

        public event System.Action<string> OnRestoreFailedEvent;

        public event System.Action<string> OnPurchaseCancelledEvent;

        public event System.Action<string> OnPurchaseSuccessEvent;

        public event System.Action<string> OnPurchaseFailedEvent;
        public event System.Action OnNoRestoreEvent;
        public event System.Action OnStartIapEvent;
        public event System.Action OnEndIapEvent;
        public event System.Action OnProductsNotReadyEvent;

        public void PurchaseById(string productId, SkuType skuType)
        {
            // Results come back later through the OnPurchase handlers as product id strings.
            iapPlugin.PurchaseProduct(productId, skuType);
        }
        public void RestoreAllPurchases()
        {
            iapPlugin.RestorePurchases();
        }

        void OnPurchaseSuccess(string message)
        {
            // Each purchase and restore handler reads the "product_id" string from the JSON
            // message.
            string productId = (string)JSON.Parse(message).AsObject["product_id"];
            if (OnPurchaseSuccessEvent != null)
            {
                OnPurchaseSuccessEvent(productId);
            }
        }
        void OnPurchaseFailed(string message)
        {
            string productId = (string)JSON.Parse(message).AsObject["product_id"];
            if (OnPurchaseFailedEvent != null)
            {
                OnPurchaseFailedEvent(productId);
            }
        }
        void OnPurchaseCancelled(string message)
        {
            string productId = (string)JSON.Parse(message).AsObject["product_id"];
            if (OnPurchaseCancelledEvent != null)
            {
                OnPurchaseCancelledEvent(productId);
            }
        }
        void OnRestoreFailed(string message)
        {
            string productId = (string)JSON.Parse(message).AsObject["product_id"];
            if (OnRestoreFailedEvent != null)
            {
                OnRestoreFailedEvent(productId);
            }
        }
        void OnRestoreQuerySuccess(string message)
        {
            // A null or empty message means nothing was found; the event still fires, but with
            // null instead of an empty array.
            if (string.IsNullOrEmpty(message))
            {
                if (OnRestoreQuerySuccessEvent != null)
                {
                    OnRestoreQuerySuccessEvent(null);
                }
                internalSDk.popAlertDialog("We could not find any previous purchases. No purchases were restored.");
            }
            else
            {
                internalSDk.popAlertDialog("Restore successfully!");
                // Copies the "product_ids" JSON array into a plain string array, keeping its
                // order.
                JSONArray jSON = JSON.Parse(message).AsObject["product_ids"].AsArray;
                string[] productIds = new string[jSON.Count];
                for (int i = 0; i < jSON.Count; i++)
                {
                    productIds[i] = (string)jSON[i];
                }
                if (OnRestoreQuerySuccessEvent != null)
                {
                    OnRestoreQuerySuccessEvent(productIds);
                }
            }
        }

        void OnRestoreSuccess(string message)
        {
            // The success alert is shown before the product id is parsed and before the event is
            // raised.
            internalSDk.popAlertDialog("Restore successfully!");
            string productId = (string)JSON.Parse(message).AsObject["product_id"];
            if (OnRestoreSuccessEvent != null)
            {
                OnRestoreSuccessEvent(productId);
            }
        }
        void OnRestoreCancelled(string message)
        {
            string productId = (string)JSON.Parse(message).AsObject["product_id"];
            if (OnRestoreCancelledEvent != null)
            {
                OnRestoreCancelledEvent(productId);
            }
        }

        void OnNoRestore(string message)
        {
            // Ignores the message text and raises OnNoRestoreEvent with no arguments.
            internalSDk.popAlertDialog("No purchases were restored.");
            if (OnNoRestoreEvent != null)
            {
                OnNoRestoreEvent();
            }
        }
        void OnProductRequestBegin(string message)
        {
            if (OnStartIapEvent != null)
            {
                OnStartIapEvent();
            }
            // Cancels a StopIap still pending from an earlier request that ended less than a
            // second ago, so m_isIap does not drop during the new request.
            CancelInvoke("StopIap");
            m_isIap = true;
        }
        void OnProductRequestEnd(string message)
        {
            if (OnEndIapEvent != null)
            {
                OnEndIapEvent();
            }
            // For example, a request ending at 10.0 s leaves m_isIap true until 11.0 s, unless
            // another request begins first.
            Invoke("StopIap", 1.0f);
        }
        void StopIap()
        {
            // Runs through Invoke by name, so the method name must stay in step with the strings
            // in the two handlers above.
            m_isIap = false;
        }
        void OnProductsNotReady(string message)
        {
            if (OnProductsNotReadyEvent != null)
            {
                OnProductsNotReadyEvent();
            }
        }

        #endregion

        #endregion

        #region Share
        /// <summary>
        /// Raised by the native save-image messages, whose message text is ignored.
        /// </summary>
        public event System.Action OnImageSaveSuccessed;
        public event System.Action OnImageSaveFailed;
        /// <summary>
        /// Raised by the native share messages, whose message text is ignored.
        /// </summary>
        public event System.Action OnShareDidSuccessed;
        public event System.Action OnShareDidFailed;


        public ShareControllerScript sharePlugin
        {
            get
            {
                if (m_sharePlugin == null)
                {
                    m_sharePlugin = new ShareControllerScript();
                    m_sharePlugin.SetGameObjectNameForShare(gameObject.name);
                }
                return m_sharePlugin;
            }
        }
        void OnShareSuccessed(string message)
        {
            if (OnShareDidSuccessed != null)
            {
                OnShareDidSuccessed();
            }
        }
        void OnShareFailed(string message)
        {
            if (OnShareDidFailed != null)
            {
                OnShareDidFailed();
            }
        }
        #endregion
        #region Save
        void OnSaveImageSuccessed(string message)
        {
            if (OnImageSaveSuccessed != null)
            {
                OnImageSaveSuccessed();
            }
        }
        void OnSaveImageFailed(string message)
        {
            if (OnImageSaveFailed != null)
            {
                OnImageSaveFailed();
            }
        }
        #endregion

        #region Analytics API
        public AnalyticsSDKScript analyticsPlugin
        {
            get
            {
                if (m_analyticsPlugin == null)
                {
                    // Unlike the other plugins, no game object name is passed, so analytics sends
                    // no messages back here.
                    m_analyticsPlugin = new AnalyticsSDKScript();
                }
                return m_analyticsPlugin;
            }
        }

        #endregion

        #region Runtime Permission
        public RuntimePermissionScript permissiom
        {
            get
            {
                if (m_permissiom == null)
                {
                    m_permissiom = new RuntimePermissionScript();
                }
                // The phone keeps one callback name, which Home points at its own canvas.
                m_permissiom.setGameObjectName(gameObject.name);
                return m_permissiom;
            }
        }

        public void RequestPermission()
        {
            // Both the request code and the permission value are passed through to the native
            // plugin as they stand.
            permissiom.requestRuntimePermissions(100, 8388608L);
        }

        /// <summary>
        /// The request code is ignored; every grant raises OnPermissionAction with true.
        /// </summary>
        void onPermissionGranted(string requestCode)
        {
            if (OnPermissionAction != null)
                OnPermissionAction(true);
        }

        /// <summary>
        /// Any denial raises OnPermissionAction with false.
        /// </summary>
        void onPermissionDenied(string requestCode)
        {
            if (OnPermissionAction != null)
                OnPermissionAction(false);
        }

        #endregion

        public void QuitGame()
        {
            // Goes through AndroidHelper's Java object, so it only works where the Android bridge
            // exists.
            AndroidHelper.getObj().Call("quitGame");

        }

        /// <summary>
        /// Tracks whether a reward request is being served by an interstitial. Crossing is set in
        /// ShowRewardAdOrShowCrossIfRewardNotReady, and it is cleared to Node when that
        /// interstitial closes or set to Failed when it fails to load.
        /// </summary>
        private enum RequestRewardAdStatus
        {
            RequestRewardAdStatusNode = 0,
            RequestRewardAdStatusRewarding = 1,
            RequestRewardAdStatusCrossing = 2,
            RequestRewardAdStatusFailed = 3,
        }
    }
}
