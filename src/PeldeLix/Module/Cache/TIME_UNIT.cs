/*
 * Time units stored as millisecond counts in long. To convert, multiply a count by the unit's cast
 * value; for example, 2 Seconds is 2000 ms.
 */
namespace PeldeLix.Module.Cache
{
    public enum TIME_UNIT : long  // In MilliSecs
    {
        Milliseconds    = 1L,
        Seconds         = 1000L,
        Minutes         = 1000L * 60L,
        Hours           = 1000L * 60L * 60L,
        Days            = 1000L * 60L * 60L * 24L,
        /// <summary>
        /// Thirty days is 2,592,000,000 ms, which is above int's maximum of 2,147,483,647, so the L
        /// suffixes keep this arithmetic in long.
        /// </summary>
        Months          = 1000L * 60L * 60L * 24L * 30L
    }
}
