/*
 * Product states numbered 0 to 2. Locked is zero and so the default.
 */
namespace PeldeLix.Module.ShopLocal
{
    public enum PRODUCT_STATUS
    {
        Locked = 0,
        Unlocked = 1,
        Activated = 2
    }
}
