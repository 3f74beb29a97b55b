/*
 * Three promotion formats numbered 0 to 2. BANNER is the default.
 */
namespace PeldeLix.Module.CrossPromotion
{
    public enum CROSSPROMOTION_TYPE
    {
        BANNER = 0,
        POPUP = 1,
        HUB_FEATURE = 2
    }
}
