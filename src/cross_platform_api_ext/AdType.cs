/// <summary>
/// The phone SDK's ad type codes. Callers also pass raw codes to AdsManagerScript.ShowAd: Home
/// shows 2720 (an interstitial), and the scenes with a cross-promo flag show 2722 (MobiCore, the
/// cross-promo ad).
/// </summary>
public enum AdType
{
	AdTypeBannerAds = 2719,
	AdTypeInterstitialAds = 2720,
	AdTypeRewardedAds = 2721,
	AdTypeMobiCoreAds = 2722,
}
