/*
 * JSON node kinds numbered 1 to 7. Zero matches no member, so a default value names no kind.
 */
namespace PeldeLix.Libs.JSON
{
    public enum JSONNODE_TYPE
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }
}
