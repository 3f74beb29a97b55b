/*
 * Internal edge side with explicit values: esLeft is 0 and esRight is 1.
 */
namespace Water2D_ClipperLib
{
  enum EdgeSide { esLeft = 0, esRight = 1 };
}
