/*
 * Ranking scopes: GLOBAL at 0, which is the default, FRIENDS at 1 and MIXED at 2.
 */
namespace PeldeLix.Module.Rank
{
    public enum PELDELIX_RANKTYPE
    {
        GLOBAL = 0,
        FRIENDS = 1,
        MIXED = 2
    }
}
