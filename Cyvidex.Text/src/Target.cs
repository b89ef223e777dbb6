/*
 * Pairs a unit with an index, which comparers read as an offset from the match.
 */
using System;

namespace Cyvidex.Text
{
  public struct Target
  {
    public Unit Unit;
    public int Index;

    public Target(Unit unit, int index)
    {
      Unit = unit;
      Index = index;
    }
  }
}
