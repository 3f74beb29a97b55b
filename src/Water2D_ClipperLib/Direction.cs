/*
 * Internal scan direction: right-to-left at 0 or left-to-right at 1.
 */
namespace Water2D_ClipperLib
{
  enum Direction { dRightToLeft, dLeftToRight };
}
