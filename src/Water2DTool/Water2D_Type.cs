/*
 * Water type: Dynamic at 0, the default, or Decorative.
 */
namespace Water2DTool
{
    public enum Water2D_Type { Dynamic, Decorative }
}
