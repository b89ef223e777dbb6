/*
 * Draws one concordance line in a grid cell as left context, matched text and right context in a
 * fixed-width font. Paint fills the background and border, then draws each part at a shared
 * location that MoveRight advances by the measured width of the part before. MaxLeftSize is the
 * width the left context is right-aligned against, so matches in different rows line up.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Cyvidex.Text.WindowsInterface
{
    public class DataGridViewConcordanceCell : DataGridViewCell
    {
        internal string LeftText, MatchText, RightText;
        internal SizeF MaxLeftSize;
        /// <summary>
        /// This is the drawing cursor shared by Paint and MoveRight, and Paint resets it on every
        /// call.
        /// </summary>
        PointF location = PointF.Empty;
        static readonly Font Monospace = new Font(FontFamily.GenericMonospace, 10);

        public DataGridViewConcordanceCell(string left, string middle, string right)
        {
            LeftText = ToSingleLine(left);
            MatchText = ToSingleLine(middle);
            RightText = ToSingleLine(right);
            // Every cell shares one 10-point generic monospace font, so a string's width depends
            // only on its character count.
            this.Style.Font = Monospace;
        }
        string ToSingleLine(string text)
        {
            StringModify.Replace(text, '\n', ' ');
            StringModify.Replace(text, '\r', '/');
            return text;
        }
        public override Type FormattedValueType
        {
            get
            {
                return typeof(String);
            }
        }
        string _value { get { return (string)Value; } }

        void MoveRight(SizeF size)
        {
            // Stepping back 5 pixels offsets part of the padding that Graphics.MeasureString
            // includes in its width.
            location.X += size.Width - 5;
        }
        /// <summary>
        /// Draws the left context right-aligned at MaxLeftSize, then the match, then the right
        /// context, each moved along by the width of the one before.
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            bool selected = (cellState & DataGridViewElementStates.Selected) != 0;
            using (Brush back = new SolidBrush(selected ? cellStyle.SelectionBackColor : cellStyle.BackColor))
                graphics.FillRectangle(back, cellBounds);
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            Font font = Style.Font;
            Color fore = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
            SizeF left = FixedMeasureString(graphics, LeftText, font);
            // For example, with MaxLeftSize.Width 300 and a left width of 120, drawing starts at
            // X+180, so the left text ends at X+300.
            location = new PointF(cellBounds.X + MaxLeftSize.Width - left.Width, cellBounds.Y + 2);
            using (Brush brush = new SolidBrush(fore))
            {
                graphics.DrawString(LeftText, font, brush, location);
                MoveRight(left);
                // The match is blue unless the row is selected, when it takes the selection
                // foreground.
                graphics.DrawString(MatchText, font, selected ? brush : Brushes.Blue, location);
                MoveRight(FixedMeasureString(graphics, MatchText, font));
                graphics.DrawString(RightText, font, brush, location);
            }
        }
        #region GRAPHICS CLASS METHODS...
        internal static SizeF FixedMeasureString(Graphics graphics, string text, Font font)
        {
            // MeasureString ignores trailing spaces by default, so each one becomes a comma of
            // equal monospace width, and "ab  " is measured as "ab,,".
            Match match = Regex.Match(text, " +$", RegexOptions.Singleline);
            if (match.Success)
                text = text.Substring(0, match.Index)
                    + new string(',', match.Length);
            return graphics.MeasureString(text, font);
        }
        #endregion
    }
}
