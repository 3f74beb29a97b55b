/*
 * Seven unlock routes with None at 0. Numbers differ from the same-named ShopItemUIType members;
 * for example, URL is 1 here but 2 there.
 */
namespace PeldeLix.Module.ShopLocal
{
	public enum UnlockType
	{
		None,
		URL,
		Achievement,
		Rewarded,
		Mobile,
		Premium,
		PremiumPack
	}
}
