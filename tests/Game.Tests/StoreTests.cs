/*
 * Drives the store, ad and pop-up flows end to end with Host set to Android, pressing buttons by
 * path and checking the Host log, PlayerPrefs and the objects left in the hierarchy. Each test
 * registers the prefabs the UI will instantiate in Host.Prefabs before the call that shows them,
 * then advances time with Run so animations, delayed calls and ad callbacks can finish. A purchase
 * succeeds only after SSCIAPAdapter.MarkBought has marked its product. Ads count as loaded once
 * SSCAdsAdapter.ReportLoad or an OnAdsLoaded message names their ad type. TestKit's constructor
 * resets Host and the static game state, so every test starts with nothing bought and nothing
 * loaded.
 */
using System.Collections.Generic;
using System.Linq;
using Plugin_Ext;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : TestKit
    {
        /// <summary>
        /// Ids of the three store packages. The billing log names them as they are, and a
        /// successful purchase stores 1 in PlayerPrefs under the id itself.
        /// </summary>
        const string All = "com.pelmeren.animalselfies.unlockall", Items = "com.pelmeren.animalselfies.decorations",
            NoAds = "com.pelmeren.animalselfies.noads";

        /// <summary>A panel with its Animator and buttons; a prefab outlives scene loads, as an asset does.</summary>
        static string Trigger(string path) { return Get<Animator>(path).triggers.Last(); }

        [Fact]
        public void StorePanelBuysRestoresAndCloses()
        {
            Host.Platform = RuntimePlatform.Android;
            Host.BuildOrder.AddRange(new[] { "Launch", "Home" });
            SceneManager.LoadScene("Launch");
            // Item index i is stored under "eDiyNose_" + (i + 1), so this key marks index 2 as
            // bought. Unlocking index 4 later writes "eDiyNose_5".
            PlayerPrefs.SetInt("eDiyNose_3", 1);
            // The prefab must be registered before ShowShoppingUI asks for it. Panel marks a root
            // path DontDestroyOnLoad, so it is still there after the later LoadScene("Home").
            Host.Prefabs["Prefabs/Store"] = Panel("Store", "BtnAll", "BtnItems", "BtnNoADs", "BtnRestore", "BtnClose");
            UIManager.ShowShoppingUI(Make("Canvas").transform);
            Run(0.1f);
            // ShowShoppingUI parents the clone under the Canvas it is given, so the panel's
            // buttons are reached under this path.
            const string panel = "Canvas/Store(Clone)";
            Assert.Equal("in", Trigger(panel));
            IapManager iap = IapManager.instance;
            Assert.False(iap.CheckRights(ItemType.eDiyNose, 4)); // item 5 is sold
            Assert.True(iap.CheckRights(ItemType.eDiyNose, 2));  // item 3 was bought before
            Assert.True(iap.CheckRights(ItemType.eDiyNose, 3));  // item 4 is free

            // With nothing marked bought, Restore finds no record, and the NoAds purchase reaches
            // billing unpaid. Both end in alerts, and ad rights stay off.
            Click(panel + "/BtnRestore");
            Click(panel + "/BtnNoADs");
            Run(0.1f);
            Assert.True(Logged("Alert: No purchase record has been found."));
            Assert.True(Logged("Billing: purchase " + NoAds + " (Managed): unpaid"));
            Assert.True(Logged("Alert: Purchase failed."));
            Assert.False(iap.CheckADRights());

            // After MarkBought the same click succeeds. The flag is saved, PluginManager reports
            // ads removed, and each of the four ad types is removed in the adapter.
            SSCIAPAdapter.MarkBought(NoAds);
            Click(panel + "/BtnNoADs");
            Run(0.1f);
            Assert.True(Logged("Alert: Thank you for your purchase."));
            Assert.Equal(1, PlayerPrefs.GetInt(NoAds));
            Assert.True(iap.CheckADRights() && PluginManager.Instance.IsAdRemovedByIAP);
            Assert.All(new[] { 2719, 2720, 2721, 2722 }, t => Assert.True(SSCAdsAdapter.IsRemoved(t)));

            // Restore picks up the all-in-one package marked here and unlocks item index 4, which
            // the opening checks showed as locked.
            SSCIAPAdapter.MarkBought(All);
            Click(panel + "/BtnRestore");
            Run(0.1f);
            Assert.True(Logged("Alert: Your content has been restored!"));
            Assert.True(iap.CheckRights(ItemType.eDiyNose, 4));
            // The log is cleared so the count below sees only these three clicks. Each owned
            // package gets the already-purchased alert, and none reaches billing.
            Host.Log.Clear();
            Click(panel + "/BtnNoADs");
            Click(panel + "/BtnItems");
            Click(panel + "/BtnAll");
            Run(0.1f);
            Assert.Equal(3, Host.Log.Count(l => l == "Alert: You have already purchased this package."));
            Assert.False(Logged("Billing"));

            // Close sets "out" at once. Within 0.6 seconds the clone is destroyed, leaving the
            // Canvas with no children.
            Click(panel + "/BtnClose");
            Assert.Equal("out", Trigger(panel));
            Run(0.6f);
            Assert.Equal(0, Find("Canvas").transform.childCount);
            // No ads, bought in the launch scene: the next scene shows no banner either.
            SceneManager.LoadScene("Home");
            Run(0.6f);
            Assert.False(Logged("Ads: show 2719"));
        }

        [Fact]
        public void AdsFollowThePhoneAndTheRewardUnlocksItems()
        {
            Host.Platform = RuntimePlatform.Android;
            Host.BuildOrder.AddRange(new[] { "Launch", "Home" });
            SceneManager.LoadScene("Launch");
            PluginManager pm = PluginManager.Instance;
            // In Launch no banner is logged even after a second, while in Home ad type 2719 is
            // shown within 0.6 seconds.
            Run(1f);
            Assert.False(Logged("Ads: show 2719"));
            SceneManager.LoadScene("Home");
            Run(0.6f);
            Assert.True(Logged("Ads: show 2719"));

            // got collects the bool each reward-ad call reports, and rewards collects the names
            // raised through OnAdsRewardHandler.
            var got = new List<bool>();
            var rewards = new List<string>();
            pm.OnAdsRewardHandler += (n, a, s) => rewards.Add(n);
            // With no ad loaded, the call returns false and shows the internet alert. It also
            // reports false to the callback, which becomes got's first entry.
            Assert.False(pm.ShowRewardAdOrShowCrossIfRewardNotReady(got.Add));
            Assert.True(Logged("Alert: Please check your internet & try later!"));

            // One load serves one show. A second later the shown ad is closed and no longer
            // loaded, and got has gained true with the reward "Reward".
            SSCAdsAdapter.ReportLoad(2721);
            Run(0.1f);
            Assert.True(pm.CheckAdIsLoaded(AdType.AdTypeRewardedAds));
            Assert.True(pm.ShowRewardAdOrShowCrossIfRewardNotReady(got.Add));
            Run(0.1f);
            Assert.True(pm.CheckAdIsShowed(AdType.AdTypeRewardedAds) && pm.CheckScreenAdIsShowed());
            Run(1f);
            Assert.False(pm.CheckScreenAdIsShowed() || pm.CheckAdIsLoaded(AdType.AdTypeRewardedAds));

            // With only ad type 2720 loaded the call still succeeds. Its reward arrives named
            // "RewardCross", leaving got as false, true, true.
            SSCAdsAdapter.ReportLoad(2720);
            Run(0.1f);
            Assert.True(pm.ShowRewardAdOrShowCrossIfRewardNotReady(got.Add));
            Run(1.1f);
            Assert.Equal(new[] { false, true, true }, got);
            Assert.Equal(new[] { "Reward", "RewardCross" }, rewards);

            // A locked item of a list: the reward unlocks one, a purchase of the items the other.
            Host.Prefabs["Prefabs/Lock"] = new GameObject("Lock");
            var items = new[] { 4, 6 }.Select(i =>
            {
                // Each item gets a Toggle and the click handler, with its pop-ups parented to the
                // List root.
                var h = Make("List/Item" + i, typeof(Toggle), typeof(ScrollRectItemClickHandle)).GetComponent<ScrollRectItemClickHandle>();
                h.popCanvas = Find("List").transform;
                h.InitLock(ItemType.eDiyNose, i);
                return h;
            }).ToArray();
            Run(0.1f);
            Assert.All(items, h => Assert.NotNull(h.transform.Find("[LOCK]")));
            // A fresh rewarded load lets Item4's toggle play a reward ad. When the ad ends, item 4
            // loses its lock and "eDiyNose_5" is set, while item 6 stays locked.
            SSCAdsAdapter.ReportLoad(2721);
            Run(0.1f);
            Get<Toggle>("List/Item4").isOn = true;
            Run(1.1f);
            Assert.Null(items[0].transform.Find("[LOCK]"));
            Assert.NotNull(items[1].transform.Find("[LOCK]"));
            Assert.Equal(1, PlayerPrefs.GetInt("eDiyNose_5"));
            // Item 6 is unlocked by the decorations package instead. BuyItems after MarkBought
            // removes its lock and stores 1 under the package id.
            SSCIAPAdapter.MarkBought(Items);
            IapManager.instance.BuyItems();
            Run(0.1f);
            Assert.Null(items[1].transform.Find("[LOCK]"));
            Assert.True(IapManager.instance.CheckRights(ItemType.eDiyNose, 6) && PlayerPrefs.GetInt(Items) == 1);
        }

        [Fact]
        public void NoRewardWhenTheAdFailsOrIsSkippedAndNoBannerOnceRemoved()
        {
            Host.Platform = RuntimePlatform.Android;
            Host.BuildOrder.AddRange(new[] { "Launch", "Home" });
            // Ads are already removed by the stored flag, so loading Home directly must not show
            // banner type 2719.
            PlayerPrefs.SetInt("IsAdRemovedByIAP", 1);
            SceneManager.LoadScene("Home");
            PluginManager pm = PluginManager.Instance;
            var got = new List<bool>();
            var rewards = new List<string>();
            pm.OnAdsRewardHandler += (n, a, s) => rewards.Add(n);
            // Ad callbacks are sent as messages to the PluginManager's GameObject, each with a
            // JSON body naming the ad type.
            pm.gameObject.SendMessage("OnAdsLoaded", "{\"ad_type\":2720}");
            pm.ShowRewardAdOrShowCrossIfRewardNotReady(got.Add);
            // Ad type 2720 fails and then collapses after the show, so the callback gets false and
            // no reward name is raised.
            pm.gameObject.SendMessage("OnAdsFailed", "{\"ad_type\":2720}");
            pm.gameObject.SendMessage("OnAdsCollapsed", "{\"ad_type\":2720}");
            pm.gameObject.SendMessage("OnAdsLoaded", "{\"ad_type\":2721}");
            pm.ShowRewardAdOrShowCrossIfRewardNotReady(got.Add);
            // A reward marked skipped still raises "Reward" through the handler, but the show
            // reports false to the callback.
            pm.gameObject.SendMessage("OnRewarded", "{\"ad_type\":2721,\"item_name\":\"Reward\",\"amount\":1,\"isskipped\":1}");
            Run(1f);
            Assert.Equal(new[] { false, false }, got);
            Assert.Equal(new[] { "Reward" }, rewards);
            Assert.False(Logged("Ads: show 2719"));
        }

        [Fact]
        public void StorePanelsOpenEachOther()
        {
            Host.Platform = RuntimePlatform.Android;
            // The EventSystem lets the test see a purchase turn it off, and see it come back on
            // within two seconds.
            Make("EventSystem", typeof(EventSystem));
            Host.Prefabs["Prefabs/MainStore"] = Panel("MainStore", "BtnNoADs");
            // This is a nested path, so Panel does not mark Mini DontDestroyOnLoad.
            GameObject mini = Panel("Canvas/Mini", "BtnMainShop", "BtnGetitFree");
            mini.AddComponent<MiniStoreUI>();
            Run(0.1f);
            Assert.Equal("in", Trigger("Canvas/Mini"));
            // With no rewarded ad loaded, the free offer shows the internet alert and leaves the
            // mini store open with showingVideoAds false.
            Click("Canvas/Mini/BtnGetitFree");
            Run(0.1f);
            Assert.True(Logged("Alert: Please check your internet") && mini != null && !GameData.instance.showingVideoAds);

            // usefull is cleared first to show the mini store setting it again as it leaves. At
            // 0.4 seconds no main store is there yet, and by 0.6 Mini is destroyed and usefull is
            // true.
            DragAndScale.usefull = false;
            Click("Canvas/Mini/BtnMainShop");
            Assert.Equal("out", Trigger("Canvas/Mini"));
            Run(0.4f);
            Assert.Null(Find("Canvas").transform.Find("MainStore(Clone)"));
            Run(0.2f);
            Assert.True(mini == null && DragAndScale.usefull);
            Run(2f);
            Click("Canvas/MainStore(Clone)/BtnNoADs");
            Run(0.1f);
            Assert.True(Logged("Billing: purchase " + NoAds));
            Assert.False(Get<EventSystem>("EventSystem").enabled);
            Run(2f);
            Assert.True(Get<EventSystem>("EventSystem").enabled);

            // With ad type 2721 loaded, the free offer shows that ad, destroys the second mini
            // store within 0.1 seconds and sets showingVideoAds.
            SSCAdsAdapter.ReportLoad(2721);
            mini = Panel("Canvas/Mini2", "BtnMainShop", "BtnGetitFree");
            mini.AddComponent<MiniStoreUI>();
            Run(0.1f);
            Click("Canvas/Mini2/BtnGetitFree");
            Run(0.1f);
            Assert.True(Logged("Ads: show 2721") && mini == null && GameData.instance.showingVideoAds);

            // MakeAll nests the paths under the root, so the buttons end up at Menu/Menu/btn_home
            // and Menu/Menu/btn_shop.
            MakeAll("Menu", typeof(Button), "Menu/btn_home", "Menu/btn_shop");
            Find("Menu").AddComponent<HomeAndShopBtnDeal>().parentTransform = Make("Menu/Popups").transform;
            // The shop button opens the main store under parentTransform. The home button goes
            // through the Loading scene with "Home" as its next scene.
            Click("Menu/Menu/btn_shop");
            Assert.NotNull(Get<MainStoreUI>("Menu/Popups/MainStore(Clone)"));
            Click("Menu/Menu/btn_home");
            Run(0.6f);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.Equal("Home", Loading.nextScene);
        }

        [Fact]
        public void PopUpsLeadHomeToTheCameraOrToDecoration()
        {
            var loads = new List<string>();
            Host.Prefabs["Prefabs/PopupCommon"] = Panel("PopupCommon", "PopupBox/BtnGo", "PopupBox/BtnLatter");
            MakeAll("PopupCommon", typeof(Image), "PopupBox/TextBuildIn", "PopupBox/TextDIYLook", "PopupBox/BuildInIcon", "PopupBox/DiyIcon");
            // Every scene load records its name, using "Loading:" plus the next scene for the
            // Loading scene. It also rebuilds the pop-up, an EventSystem and an empty Canvas.
            SceneManager.sceneLoaded += (s, m) =>
            {
                loads.Add(s.name == "Loading" ? "Loading:" + Loading.nextScene : s.name);
                Make("EventSystem", typeof(EventSystem));
                MakeAll("Pop", typeof(Button), "PopupBox/BtnHome", "PopupBox/BtnGo");
                Find("Pop").AddComponent<PDPopUpUI>();
                Make("Canvas");
            };
            // In Start, BtnGo leads to BuildInEffectScene and BtnHome to Home, both through
            // Loading, giving the second and third entries.
            SceneManager.LoadScene("Start");
            Run(0.1f);
            Click("Pop/PopupBox/BtnGo");
            Run(0.1f);
            Click("Pop/PopupBox/BtnHome");
            Run(0.1f);

            // The DIY pop-up shows its text and icon, hides the build-in pair, and leaves usefull
            // false until it closes.
            UIManager.ShowDiyPopUp(Find("Canvas").transform);
            const string pop = "Canvas/PopupCommon(Clone)";
            Assert.True(Find(pop + "/PopupBox/TextDIYLook").activeSelf && Find(pop + "/PopupBox/DiyIcon").activeSelf);
            Assert.False(Find(pop + "/PopupBox/TextBuildIn").activeSelf || Find(pop + "/PopupBox/BuildInIcon").activeSelf);
            Assert.False(DragAndScale.usefull);
            // Later plays "out", and within 1.6 seconds the pop-up is destroyed and usefull is set
            // again.
            Click(pop + "/PopupBox/BtnLatter");
            Assert.Equal("out", Trigger(pop));
            Run(1.6f);
            Assert.True(DragAndScale.usefull && Find("Canvas").transform.childCount == 0);
            UIManager.ShowDiyPopUp(Find("Canvas").transform);
            // Go on the DIY pop-up loads PhotoDecoration directly, which becomes the fourth entry.
            Click(pop + "/PopupBox/BtnGo");
            Run(0.1f);

            UIManager.ShowBuildInPopUp(Find("Canvas").transform);
            Assert.True(Find(pop + "/PopupBox/TextBuildIn").activeSelf && Find(pop + "/PopupBox/BuildInIcon").activeSelf);
            Assert.False(Find(pop + "/PopupBox/TextDIYLook").activeSelf);
            // Go on the build-in pop-up is delayed. At 0.9 seconds only four loads are recorded,
            // and by 1.1 the Loading scene for DIYEffectScene follows, with usefull left false.
            Click(pop + "/PopupBox/BtnGo");
            Run(0.9f);
            Assert.Equal(4, loads.Count);
            Run(0.2f);
            Assert.False(DragAndScale.usefull);
            Assert.Equal(new[] { "Start", "Loading:BuildInEffectScene", "Loading:Home", "PhotoDecoration", "Loading:DIYEffectScene" }, loads);
        }
    }
}
