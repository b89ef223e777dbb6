namespace Cyvidex.Text
{
    /// <summary>
    /// The context around a match: LeftWidth units before it and RightWidth units after it.
    /// </summary>
    public struct Span
    {
        public Unit Unit;
        public int LeftWidth;
        public int RightWidth;

        public Span(Unit unit, int leftWidth, int rightWidth)
        {
            Unit = unit;
            LeftWidth = leftWidth;
            RightWidth = rightWidth;
        }
    }
}
