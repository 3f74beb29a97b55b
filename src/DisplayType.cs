/// <summary>
/// Display choices. None is explicitly 0, and the five display kinds after it take 1 to 5.
/// </summary>
public enum DisplayType
{
	None = 0,
	Interstitial,
	PopupRate,
	PopupNoAds,
	PopupPremiumCopter,
	PopupRewardedCopter
}
