// Stand-in for the drawing library DevAge (DevAge.Drawing), with only what Cyvidex Text calls.
using System.Drawing;

namespace DevAge.Drawing
{
    public enum ContentAlignment
    {
        MiddleLeft,
        TopRight,
        MiddleRight
    }

    /// <summary>
    /// A thin line on the right and bottom edges of a cell, so that neighbouring cells form a grid.
    /// </summary>
    public class RectangleBorder
    {
        internal void Draw(Graphics graphics, Rectangle bounds)
        {
            graphics.DrawLine(SystemPens.ControlLight, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            graphics.DrawLine(SystemPens.ControlLight, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
        }
    }
}
