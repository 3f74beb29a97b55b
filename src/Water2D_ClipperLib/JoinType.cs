/*
 * Corner join styles: square at 0, the default, then round or miter.
 */
namespace Water2D_ClipperLib
{
  public enum JoinType { jtSquare, jtRound, jtMiter };
}
