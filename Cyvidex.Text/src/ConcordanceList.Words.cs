/*
 * Adds word-based concordances to the list, one per regular expression match over the text. Each
 * match is turned into a Concordance and passed with the pinned text to
 * Concordance.Resection_Words before being added.
 */
namespace Cyvidex.Text
{
    using System.Text.RegularExpressions;

    public partial class ConcordanceList
    {
        /// <summary>
        /// One concordance per match, cut into whole words with Common's word segmenters.
        /// </summary>
        protected internal void AddRangeWords(string uri, string text,
            Regex pattern, int leftWidth, int rightWidth)
        {
            unsafe
            {
                // One Span serves every match; its widths count words, not characters.
                Span span = new Span(Unit.Word, leftWidth, rightWidth);

                // The text stays pinned for the whole loop, so the pointer handed to
                // Resection_Words, bounded by text.Length, stays valid for every call.
                fixed (char* pointer = text)
                {
                    foreach (Match match in pattern.Matches(text))
                    {
                        // The concordance starts at the match's offset in the text, with a segment
                        // from 0 spanning the match's length, before Resection_Words adjusts it.
                        var concordance = new Concordance(match.Index, match.Value, span,
                            new Segment(0, match.Length), uri);
                        Concordance.Resection_Words(concordance, span,
                            Common.LeftToRightWordSegmenter.Value,
                            Common.RightToLeftWordSegmenter.Value,
                            pointer, text.Length, false);
                        this.Add(concordance);
                    }
                }
            }
        }
    }
}
