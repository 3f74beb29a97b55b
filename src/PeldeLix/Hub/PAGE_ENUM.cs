/*
 * Internal enum of three hub pages: RANKS, APPS and PROFILE, numbered 0 to 2.
 */
namespace PeldeLix.Hub
{
    enum PAGE_ENUM
    {
        RANKS,
        APPS,
        PROFILE
    }
}
