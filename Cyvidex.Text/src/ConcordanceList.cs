/*
 * Builds keyword-in-context entries: each regular-expression match in a text becomes a Concordance
 * holding the surrounding excerpt, the excerpt's start offset in the text, the context widths
 * actually kept on each side, the match's position inside the excerpt, and the source uri.
 * AddRange picks the character-based or word-based filler from the span's unit.
 */
namespace Cyvidex.Text
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public partial class ConcordanceList : List<Concordance>
    {
        public ConcordanceList(){}

        public ConcordanceList(IEnumerable<Concordance> collection)
            : base(collection)
        {
        }

        public void AddRange(string uri, string text, Regex pattern, Span span)
        {
            // A unit other than Character or Word adds nothing to the list.
            if (span.Unit == Unit.Character)
            {
                this.AddRangeCharacters(uri, text, pattern, span.LeftWidth,
                    span.RightWidth);
                return;
            }
            else if (span.Unit == Unit.Word)
            {
                this.AddRangeWords(uri, text, pattern, span.LeftWidth,
                    span.RightWidth);
            }
        }

        protected internal void AddRangeCharacters(string uri, string text,
            Regex pattern, int leftWidth, int rightWidth)
        {
            unsafe
            {
                Span span = new Span(Unit.Character, leftWidth, rightWidth);

                int pStartIndex;
                int pEndIndex;

                int pLength;

                foreach (Match match in pattern.Matches(text))
                {
                    // Context is clamped to the text bounds, so a match at index 2 with leftWidth
                    // 5 starts its excerpt at 0, and one near the end stops at text.Length.
                    pStartIndex = match.Index - leftWidth;

                    if (pStartIndex < 0)
                        pStartIndex = 0;

                    pEndIndex = match.Index + match.Length + rightWidth;

                    if (pEndIndex > text.Length)
                        pEndIndex = text.Length;

                    pLength = pEndIndex - pStartIndex;

                    // The widths stored are the clamped ones; in the example above LeftWidth
                    // becomes 2, not 5.
                    span.LeftWidth = match.Index - pStartIndex;
                    span.RightWidth = pEndIndex - (match.Index + match.Length);

                    // The Segment is relative to the excerpt, not to the whole text; add the
                    // excerpt start (the first argument) to get the match's offset in the text.
                    this.Add(new Concordance(pStartIndex,
                        text.Substring(pStartIndex, pLength), span,
                        new Segment(match.Index - pStartIndex, match.Length),
                            uri));
                }
            }
        }
    }
}
