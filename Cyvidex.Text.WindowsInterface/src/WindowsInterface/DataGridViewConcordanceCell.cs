using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Cyvidex.Text.WindowsInterface
{
    public class DataGridViewConcordanceCell : DataGridViewCell
    {
        internal string L_TEXT, M_TEXT, R_TEXT;
        internal SizeF MAX_L_SIZE;
        PointF C_LOC = PointF.Empty;
        static readonly Font MONOSPACE = new Font(FontFamily.GenericMonospace, 10);

        public DataGridViewConcordanceCell(string left, string middle, string right)
        {
            L_TEXT = SLREPLACE(left);
            M_TEXT = SLREPLACE(middle);
            R_TEXT = SLREPLACE(right);
            // Every cell shares one 10-point generic monospace font, so a string's width depends
            // only on its character count.
            this.Style.Font = MONOSPACE;
        }
        string SLREPLACE(string text)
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

        void MN_HOR(SizeF size)
        {
            C_LOC.X += size.Width - 5;
        }
        /// <summary>
        /// Draws the left context right-aligned at MAX_L_SIZE, then the match, then the right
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
            SizeF left = FixedMeasureString(graphics, L_TEXT, font);
            C_LOC = new PointF(cellBounds.X + MAX_L_SIZE.Width - left.Width, cellBounds.Y + 2);
            using (Brush brush = new SolidBrush(fore))
            {
                graphics.DrawString(L_TEXT, font, brush, C_LOC);
                MN_HOR(left);
                graphics.DrawString(M_TEXT, font, selected ? brush : Brushes.Blue, C_LOC);
                MN_HOR(FixedMeasureString(graphics, M_TEXT, font));
                graphics.DrawString(R_TEXT, font, brush, C_LOC);
            }
        }
        #region GRAPHICS CLASS METHODS...
        /// <summary>
        /// Trailing spaces are swapped for the same number of commas before measuring, because
        /// MeasureString leaves trailing spaces out of the width by default. For example, "ab  " is
        /// measured as "ab,,", so both spaces count.
        /// </summary>
        internal static SizeF FixedMeasureString(Graphics graphics, string text, Font font)
        {
            Match match = Regex.Match(text, " +$", RegexOptions.Singleline);
            if (match.Success)
                text = text.Substring(0, match.Index)
                    + new string(',', match.Length);
            return graphics.MeasureString(text, font);
        }
        #endregion
    }
}
