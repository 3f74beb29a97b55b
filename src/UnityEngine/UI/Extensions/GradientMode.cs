/*
 * Gradient scope choice: Global at 0, the default, or Local.
 */
namespace UnityEngine.UI.Extensions
{
    public enum GradientMode
    {

        Global, 
        Local
    }
}
