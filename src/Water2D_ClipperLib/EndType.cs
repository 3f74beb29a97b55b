/*
 * Path end treatments for offsetting: closed polygon, closed line, or three open end styles.
 */
namespace Water2D_ClipperLib
{
  public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };
}
