/*
 * Two search strategies: ArraySort at 0, the default, or Linq.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort, 
        Linq
        
    }
}
