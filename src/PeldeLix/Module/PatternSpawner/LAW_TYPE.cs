/*
 * Has a single member, FIRST_LAW at 0, so every default value equals it.
 */
namespace PeldeLix.Module.PatternSpawner
{
    public enum LAW_TYPE
    {
        FIRST_LAW = 0
    }
}
