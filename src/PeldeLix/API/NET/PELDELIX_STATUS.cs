/*
 * A two-state result where SUCCESS is 1 and ERROR is 0. A default value therefore reads as ERROR.
 */
namespace PeldeLix.API.NET
{
    public enum PELDELIX_STATUS
    {
        SUCCESS = 1,
        ERROR = 0
    }
}
