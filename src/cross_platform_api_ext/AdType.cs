/// <summary>
/// The phone SDK's ad type codes: Home shows an interstitial, and the scenes with a cross-promo
/// flag show MobiCore, the cross-promo ad.
/// </summary>
public enum AdType
{
	AdTypeBannerAds = 2719,
	AdTypeInterstitialAds = 2720,
	AdTypeRewardedAds = 2721,
	AdTypeMobiCoreAds = 2722,
}
