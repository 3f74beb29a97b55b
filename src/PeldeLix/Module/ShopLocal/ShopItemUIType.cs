/*
 * Nine shop item display kinds numbered 0 to 8. Selected is the default.
 */
namespace PeldeLix.Module.ShopLocal
{
	public enum ShopItemUIType
	{
		Selected,
        Unlocked,
		URL,
		Achievement,
		OneTimeAchivement,
		Rewarded,
		Mobile,
		Premium,
		PremiumPack,
	}
}
