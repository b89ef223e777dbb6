using System;
using System.Collections.Generic;
using System.Linq;
using Cyvidex.Text.Segmentation;

namespace Cyvidex.Text
{
  public class Concordance
  {
    private String documentUri;

    public String DocumentUri
    {
      get { return documentUri; }
      set { documentUri = value; }
    }
    private int index;

    public int Index
    {
      get { return index; }
      set { index = value; }
    }
    private int length;

    public int Length
    {
      get { return length; }
      set { length = value; }
    }
    private String text;

    public String Text
    {
      get { return text; }
      set { text = value; }
    }

    public override string ToString()
    {
      return Text;
    }
    private Segment matchSegment;

    public Segment MatchSegment
    {
      get { return matchSegment; }
      set { matchSegment = value; }
    }

    public String MatchString
    {
      // A segmented concordance holds its match at Segments[Span.LeftWidth] as MatchSegment too,
      // and a character concordance has no segments.
      get { return matchSegment.ToString(this.text); }
    }

    private Span span;

    public Span Span
    {
      get { return span; }
      set { span = value; }
    }

    public bool IsSegmented
    {
      get { return segments != null; }
    }

    private Segment[] segments;

    public Segment[] Segments
    {
      get { return segments; }
      set { segments = value; }
    }

    /// <summary>
    /// The index is relative to the match: 0 is the match, negatives reach into the left context
    /// and positives into the right.
    /// </summary>
    public Segment GetSegment(int index)
    {
      if (!IsSegmented)
        throw new ArgumentOutOfRangeException("index", "This concordance is not segmented.");
      return segments[span.LeftWidth + index];
    }

    public Span RawSpan
    {
      get
      {
        // The left width counts the characters before the match and the right width those after
        // it. For example, text of 50 characters with a match at 20 of length 5 gives 20 and 25.
        return new Span(Unit.Character, matchSegment.Index, (Length - (matchSegment.Index + matchSegment.Length)));
      }
    }

    public int CompareSegmentTo(int index, Concordance value)
    {
      // This compares the two segment texts with culture-sensitive string ordering.
      return GetSegment(index).ToString(Text).CompareTo(value.GetSegment(index).ToString(value.Text));
    }

    public Concordance(int index, string text, Span characterSpan, Segment matchSegment, String contextUri)
    {
      this.index = index;
      // Length is taken from the text here and is not updated when Text is set later.
      this.length = text.Length;
      this.text = text;
      this.span = characterSpan;
      this.matchSegment = matchSegment;
      this.documentUri = contextUri;
    }

    public Concordance(int index, string text, Span segmentedSpan, Segment[] segments, String contextUri)
    {
      this.index = index;
      this.length = text.Length;
      this.text = text;
      this.span = segmentedSpan;
      this.segments = segments;
      // The segment array must hold more than LeftWidth items.
      this.matchSegment = segments[segmentedSpan.LeftWidth];
      this.documentUri = contextUri;
    }

    /// <summary>
    /// Cuts the concordance into words: up to span.LeftWidth before the match, read by rle, and
    /// up to span.RightWidth after it, read by lre. keep = false widens the match to the whole
    /// word or words around it.
    /// </summary>
    public unsafe static void Resection(Concordance concordance, Span span, Segmenter lre, Segmenter rle, char* pointer, int length, bool keep)
    {
      var match = new Segment(concordance.Index + concordance.MatchSegment.Index, concordance.MatchSegment.Length);
      if (!keep)
        match = Segmenter.GetSegmentAt(rle, lre, match.Index, match.Length, pointer, length);

      var segments = new List<Segment>();
      rle.Reset(pointer, length, match.Index);
      while (segments.Count < span.LeftWidth && rle.MoveNext())
        segments.Insert(0, rle.Current);
      int left = segments.Count;

      segments.Add(match);
      lre.Reset(pointer, length, match.Index + match.Length);
      while (segments.Count - left - 1 < span.RightWidth && lre.MoveNext())
        segments.Add(lre.Current);

      // The text runs from the first segment to the end of the last, and the segments are
      // shifted to index into it. Places with no word, near a text's start or end, hold
      // Segment.Empty, which Shift leaves as it is.
      var last = segments[segments.Count - 1];
      concordance.Index = segments[0].Index;
      concordance.Length = last.Index + last.Length - concordance.Index;
      concordance.Text = new string(pointer, concordance.Index, concordance.Length);
      segments.InsertRange(0, Enumerable.Repeat(Segment.Empty, span.LeftWidth - left));
      segments.AddRange(Enumerable.Repeat(Segment.Empty, span.LeftWidth + 1 + span.RightWidth - segments.Count));
      concordance.Segments = segments.ToArray();
      TextMath.Segments.Shift(concordance.Segments, concordance.Index);
      concordance.Span = span;
      concordance.MatchSegment = concordance.Segments[span.LeftWidth];
    }

    public enum Part { None, Left, Middle, Right };

    protected internal static unsafe void Resection_Words(Concordance concordance, Span span, LeftToRightWordSegmenter lre, RightToLeftWordSegmenter rle, char* pointer, int length, bool keep)
    {
      Resection(concordance, span, lre, rle, pointer, length, keep);
    }
  }
}
