/*
 * Checks that the native wrappers stay silent and return empty values off the phone, and that on
 * Android they call the platform while the phone's replies come back through PluginManager.
 * Outgoing calls are checked against the host log. Replies are sent by method name to the
 * "[PluginManager]" object, and the isShowRate and isIap flags are checked over timed runs.
 */
using System.Collections.Generic;
using cross_platform_api_ext;
using Plugin_Ext;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NativeTests : TestKit
    {
        /// <summary>
        /// Calls every wrapper method once with fixed arguments, so the same sequence can run
        /// against fresh instances and against PluginManager's own ones.
        /// </summary>
        static void CallEach(InternalSDKManagerScript sdk, AdsManagerScript ads, IAPScript iap, ShareControllerScript share, RateToolScript rate)
        {
            sdk.popAlertDialog("hi"); sdk.makeToast("yo"); sdk.refreshDCIM("dcim"); sdk.showMoreGames(); sdk.doNewsBlast();
            sdk.rateUs(); sdk.sendEmail("s", "b"); sdk.sendEmailAndFilePic("s", "m", "f.jpg"); sdk.endSession();
            // The album name "A" becomes the folder of the logged save path, Data/Album/A/; the
            // share call's "B" gives Data/Album/B/.
            sdk.saveToAlbum(new byte[] { 1 }, 1, "A");
            ads.ShowAd(2722); ads.RemoveAd(2719);
            iap.PurchaseProduct("p", SkuType.Managed); iap.RestorePurchases();
            share.SaveImage("B", new byte[] { 1, 2 }, 2); share.OpenCameraFlash(true);
            rate.RateForID("id", "");
            new AnalyticsSDKScript().SetUserProperty("k", "v");
            RuntimePermissionScript.getInstance().requestRuntimePermissions(1, 4);
            new NativeHandle().SettingAvaterFormMobile("Picker", "OnPick", "pick.jpg");
        }

        [Fact]
        public void WrappersReachThePhoneOnlyOnThePhone()
        {
            var sdk = new InternalSDKManagerScript();
            // Off the phone, every query returns its empty value: false, an empty path, zero
            // density and zero asset files.
            Assert.False(sdk.checkNetworkAvailable() || sdk.isTablet() || new RateToolScript().HasRated());
            Assert.Equal("", sdk.getSDCardPath());
            Assert.Equal(0, sdk.densityScale());
            Assert.Equal(0, sdk.listAssetFiles("."));
            CallEach(sdk, new AdsManagerScript(), new IAPScript(), new ShareControllerScript(), new RateToolScript());
            Run(1.5f);
            // Even after 1.5 s of frames nothing is logged, so none of the calls reached the
            // platform.
            Assert.Empty(Host.Log);

            Host.Platform = RuntimePlatform.Android;
            PluginManager pm = PluginManager.Instance;
            var seen = new List<string>();
            pm.OnImageSaveSuccessed += () => seen.Add("saved");
            pm.OnPermissionAction = ok => seen.Add("permission " + ok);
            pm.AddNetworkCheckCallBack(seen.Add);
            Assert.Empty(seen);
            // Points the permission wrapper at the "[PluginManager]" object, whose
            // OnPermissionAction then records the "permission True" checked below.
            RuntimePermissionScript.getInstance().setGameObjectName("[PluginManager]");
            CallEach(pm.internalSDk, pm.adsPlugin, pm.iapPlugin, pm.sharePlugin, pm.rateTool);
            // On Android the queries return live values: network up, rated, not a tablet, the Data
            // folder as the path, and density 3.
            Assert.True(pm.internalSDk.checkNetworkAvailable() && pm.HasRated() && !pm.internalSDk.isTablet());
            Assert.Equal(Data, pm.internalSDk.getSDCardPath());
            Assert.Equal(3, pm.internalSDk.densityScale());
            pm.QuitGame();
            Run(0.1f);
            // QuitGame raises isShowRate and isIap within 0.1 s; 1.6 s after the call, both are
            // down again.
            Assert.True(pm.isShowRate && pm.isIap);
            Run(1.5f);
            Assert.False(pm.isShowRate || pm.isIap);
            foreach (string line in new[] { "Alert: hi", "Toast: yo", "Gallery: refresh dcim", "More games", "News blast", "Rate us",
                "Email: s: b", "Email: s: m [f.jpg]", "Session end", "Album: saved " + Data + "/Album/A/", "Ads: show 2722",
                "Ads: remove 2719", "Billing: purchase p (Managed)", "Billing: restore", "Album: saved " + Data + "/Album/B/",
                "Flash: on", "Rate: id", "Analytics: k = v", "Permission: 4 granted", "Photo picker: nothing picked",
                "Android: com.common.android.LaunchActivity.unityIsReady", "Android: com.common.android.LaunchActivity.quitGame", "Application.Quit" })
                Assert.True(Logged(line), line);
            // Callbacks are listed in arrival order: a network result, the album save, the
            // permission grant, then a second network result.
            Assert.Equal(new[] { "True", "saved", "permission True", "True" }, seen);
        }

        [Fact]
        public void PhoneCallbacksReachPluginManagerByName()
        {
            PluginManager pm = PluginManager.Instance;
            // SendMessage on this object invokes a method by name with a string argument, which is
            // how the phone's replies arrive.
            GameObject phoneTarget = GameObject.Find("[PluginManager]");
            var seen = new List<string>();
            pm.AddNetworkCheckCallBack(seen.Add);
            pm.OnShareDidSuccessed += () => seen.Add("shared");
            pm.OnImageSaveSuccessed += () => seen.Add("saved");
            pm.OnImageSaveFailed += () => seen.Add("save failed");
            pm.OnPermissionAction = ok => seen.Add("permission " + ok);
            // Each closing message must clear newsblastIsShow after NBViewDidShow has set it.
            foreach (string clear in new[] { "NBViewDidNotShow", "NBViewDidClickCancel", "viewDidClickOK" })
            {
                phoneTarget.SendMessage("NBViewDidShow", "");
                Assert.True(pm.newsblastIsShow);
                phoneTarget.SendMessage(clear, "");
                Assert.False(pm.newsblastIsShow);
            }
            phoneTarget.SendMessage("willShowStoreProductViewController", "");
            Assert.True(pm.isShowRate);
            phoneTarget.SendMessage("dismissedStoreProductViewController", "");
            Assert.False(pm.isShowRate);
            // Each message fires once; the two permission messages reach OnPermissionAction with
            // true and then false.
            foreach (string m in new[] { "OnShareSuccessed", "OnSaveImageSuccessed", "OnSaveImageFailed", "onPermissionGranted", "onPermissionDenied" })
                phoneTarget.SendMessage(m, "1");
            Assert.Equal(new[] { "False", "shared", "saved", "save failed", "permission True", "permission False" }, seen);

            // isIap holds one second after a request ends; a request that begins meanwhile keeps it.
            phoneTarget.SendMessage("OnProductRequestBegin", "");
            phoneTarget.SendMessage("OnProductRequestEnd", "");
            Run(0.9f);
            phoneTarget.SendMessage("OnProductRequestBegin", "");
            // The second begin arrives 0.9 s after the first end; 0.5 s later, 1.4 s after that
            // end, isIap is still up.
            Run(0.5f);
            Assert.True(pm.isIap);
            phoneTarget.SendMessage("OnProductRequestEnd", "");
            Run(0.9f);
            Assert.True(pm.isIap);
            // At 1.1 s after the last end, past the one-second hold, isIap drops.
            Run(0.2f);
            Assert.False(pm.isIap);
        }

        [Fact]
        public void StoreErrorsReachIapManagerAndTheSecondStoreHasItsIds()
        {
            Host.Platform = RuntimePlatform.Android;
            // With platform code 32 set, BuyADs must request the no-ads id asserted next.
            AndroidHost.PlatformCode = 32;
            IapManager.instance.BuyADs();
            Assert.True(Logged("Billing: purchase com.pelmeren.animalsselfie.noads"));
            GameObject phoneTarget = GameObject.Find("[PluginManager]");
            // These are five store error replies, each with a product_id payload; the five alerts
            // below must all be logged.
            foreach (string m in new[] { "OnPurchaseCancelled", "OnRestoreFailed", "OnRestoreCancelled", "OnNoRestore", "OnProductsNotReady" })
                phoneTarget.SendMessage(m, "{\"product_id\":\"x\"}");
            foreach (string alert in new[] { "Your purchase was canceled.", "We have detected a problem restoring",
                "Sorry, restore transaction failed !", "Sorry! It looks like you haven't purchased anything yet.", "Purchase not ready." })
                Assert.True(Logged("Alert: " + alert), alert);
        }
    }
}
