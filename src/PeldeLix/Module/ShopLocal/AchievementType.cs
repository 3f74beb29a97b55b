/*
 * Three achievement scopes: InGame at 0, the default, then Total and Once.
 */
namespace PeldeLix.Module.ShopLocal
{
	public enum AchievementType
	{
		InGame,
		Total,
		Once,
    }
}
