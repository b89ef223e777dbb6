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

        public DataGridViewConcordanceCell(string left, string middle, string right)
        {
            L_TEXT = SLREPLACE(left);
            M_TEXT = SLREPLACE(middle);
            R_TEXT = SLREPLACE(right);
            // Every cell gets a 10-point generic monospace font, so a string's width depends only
            // on its character count.
            this.Style.Font = new Font(FontFamily.GenericMonospace, 10);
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
