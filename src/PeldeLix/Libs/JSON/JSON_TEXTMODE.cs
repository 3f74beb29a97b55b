/*
 * Text output choice: Compact at 0, the default, or Indent at 1.
 */
namespace PeldeLix.Libs.JSON
{
    public enum JSON_TEXTMODE
    {
        Compact,
        Indent
    }
}
