/*
 * Seven message states numbered explicitly 0 through 6. OK is the default.
 */
namespace PeldeLix.Module.Rating
{
    public enum MESSAGE_STATE
    {
        OK = 0,
        YES = 1,
        NO = 2,
        RATED = 3,
        REMIND = 4,
        DECLINED = 5,
        CLOSED = 6
    }
}
