/*
 * Two navigation modes: Auto at 0, the default, or Manual.
 */
namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto, Manual
    }
}
