/*
 * Polygon Boolean operations: intersection at 0, the default, then union, difference and xor.
 */
namespace Water2D_ClipperLib
{
  public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
}
