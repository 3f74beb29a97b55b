/*
 * Three resolution modes: None at 0, the default, then per segment or per line.
 */
namespace UnityEngine.UI.Extensions
{
    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    }

}
