/*
 * Two transaction currencies: COINS at 0, the default, and PREMIUM at 1.
 */
namespace PeldeLix.Module.ShopOnline
{
    public enum TRANSACTION_TYPE
    {
        COINS = 0,
        PREMIUM = 1
    }
}
