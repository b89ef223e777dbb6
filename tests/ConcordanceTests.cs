/*
 * Checks concordance building, cutting, comparing and sorting through ConcordanceList, Concordance
 * and ConcordanceComparer. AddRange runs a regex over one text and cuts a context of the given
 * span around each match. Character spans are clipped at the text's ends, while word spans are
 * widened to whole words and padded with empty segments. The comparer sorts by the segment at its
 * Target offset or by the delegate put in Compare, and the Words helper renders a concordance's
 * segments against its own Text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Cyvidex.Text;
using Cyvidex.Text.Segmentation;
using Xunit;

public class ConcordanceTests
{
    static string[] Words(Concordance concordance)
    {
        return concordance.Segments.Select(s => s.ToString(concordance.Text)).ToArray();
    }

    [Fact]
    public void CutsCharacterContextsAtTheTextsEnds()
    {
        var list = new ConcordanceList();
        // Matches fall at 0, 9 and 13 in the 16-character text, with 3 characters asked for on the
        // left and 4 on the right.
        list.AddRange("a.txt", "cat in a cat hat", new Regex("cat|hat"), new Span(Unit.Character, 3, 4));

        // The first context cannot reach before index 0 and the last cannot reach past index 16,
        // so both come out shorter than the others.
        Assert.Equal(new[] { "cat in ", " a cat hat", "at hat" }, list.Select(c => c.Text));
        Assert.Equal(new[] { 0, 6, 10 }, list.Select(c => c.Index));
        // The widths record what was actually cut, not what the span asked for: 0 for the first
        // match, 0 on the right for "hat".
        Assert.Equal(new[] { 0, 3, 3 }, list.Select(c => c.Span.LeftWidth));
        Assert.Equal(new[] { 4, 4, 0 }, list.Select(c => c.Span.RightWidth));
        Assert.Equal("cat", list[1].MatchSegment.ToString(list[1].Text));
        Assert.Equal("cat", list[1].MatchString);
        Assert.False(list[1].IsSegmented);
    }

    [Fact]
    public void ComparesByFileNameAndByDocumentUri()
    {
        var list = new ConcordanceList();
        list.AddRange("/z/a.txt", "x", new Regex("x"), new Span(Unit.Character, 0, 0));
        list.AddRange("/y/b.txt", "x", new Regex("x"), new Span(Unit.Character, 0, 0));
        // File names compare "a.txt" before "b.txt", but the full paths compare "/z" after "/y",
        // so the two orders disagree.
        var comparer = new ConcordanceComparer(new Target(Unit.Character, 0));

        Assert.True(comparer.CompareByFileName(list[0], list[1]) < 0);
        Assert.True(comparer.CompareByDocumentUri(list[0], list[1]) > 0);
        // With zero-width spans, asking the default comparison for character 0 throws rather than
        // comparing.
        Assert.Throws<ArgumentOutOfRangeException>(() => comparer.Compare(list[0], list[1]));
    }

    [Fact]
    public void CutsWordConcordancesIntoWholeWords()
    {
        var list = new ConcordanceList();
        // "wo" and "fou" start inside words, so each match widens to its whole word: "two", "four"
        // and "Seven".
        list.AddRange("a.txt", "one two, three four five six. Seven", new Regex("wo|fou|Seven"), new Span(Unit.Word, 2, 2));

        // Only one word stands before "two", so the left side is padded with an empty segment to
        // keep two slots.
        Assert.Equal(new[] { "", "one", "two", "three", "four" }, Words(list[0]));
        Assert.Equal(new[] { "two", "three", "four", "five", "six" }, Words(list[1]));
        // Context runs across the period after "six", and the two missing right-hand words become
        // empty segments.
        Assert.Equal(new[] { "five", "six", "Seven", "", "" }, Words(list[2]));
        Assert.All(list, c => Assert.Equal(new Span(Unit.Word, 2, 2), c.Span));
        Assert.Equal(new[] { "two", "four", "Seven" }, list.Select(c => c.MatchString));
        Assert.Equal(new[] { "two", "four", "Seven" }, list.Select(c => c.MatchSegment.ToString(c.Text)));
        Assert.Equal("one two, three four", list[0].Text);
        Assert.Equal("two, three four five six", list[1].Text);
        // Index is where the context starts in the source, here the "t" of "two".
        Assert.Equal(4, list[1].Index);
    }

    [Fact]
    public unsafe void KeepsOrWidensAMatchInsideAWord()
    {
        string text = "so unhappy people";
        foreach (bool keep in new[] { true, false })
        {
            // Index 5 with length 4 covers "happ" inside "unhappy".
            var concordance = new Concordance(5, "happ", new Span(Unit.Character, 0, 0), new Segment(0, 4), "a.txt");
            fixed (char* pointer = text)
            {
                // Resection re-cuts the concordance into a one-word span by reading the pinned
                // text in both directions, and keep decides whether the match stays as it was or
                // grows to its whole word.
                Concordance.Resection(concordance, new Span(Unit.Word, 1, 1),
                    new LeftToRightWordSegmenter(), new RightToLeftWordSegmenter(), pointer, text.Length, keep);
            }
            if (keep)
                Assert.Equal(new[] { "un", "happ", "y" }, Words(concordance));
            else
                Assert.Equal(new[] { "so", "unhappy", "people" }, Words(concordance));
        }
    }

    [Fact]
    public void SortsWordConcordancesBySegmentValueAndByLength()
    {
        var list = new ConcordanceList();
        // Each "x" has one word before it, so the segment at -1 holds "bb", "a" and "ccc" in text
        // order.
        list.AddRange("a.txt", "bb x. a x. ccc x.", new Regex("x"), new Span(Unit.Word, 1, 0));
        var comparer = new ConcordanceComparer(new Target(Unit.Word, -1));

        list.Sort(comparer.Compare);
        Assert.Equal(new[] { "a", "bb", "ccc" }, list.Select(c => c.GetSegment(-1).ToString(c.Text)));

        // The list is reversed first so the length sort has to reorder it; lengths 1, 2 and 3 give
        // the same order as the values.
        comparer.Compare = comparer.CompareByLength;
        list.Reverse();
        list.Sort(comparer.Compare);
        Assert.Equal(new[] { "a", "bb", "ccc" }, list.Select(c => c.GetSegment(-1).ToString(c.Text)));
    }

    [Fact]
    public void SortsLinesWithNoWordBeforeOrAfterTheMatchFirst()
    {
        var list = new ConcordanceList();
        // The first "x" opens the text, so it has no word before it; the last ends it, so it has
        // none after it.
        list.AddRange("a.txt", "x bb. a x. ccc x", new Regex("x"), new Span(Unit.Word, 1, 1));
        var comparer = new ConcordanceComparer(new Target(Unit.Word, -1));

        list.Sort(comparer.Compare);
        // An empty segment sorts ahead of every word.
        Assert.Equal(new[] { "", "a", "ccc" }, list.Select(c => c.GetSegment(-1).ToString(c.Text)));

        comparer.Target = new Target(Unit.Word, 1);
        list.Sort(comparer.Compare);
        Assert.Equal(new[] { "", "bb", "ccc" }, list.Select(c => c.GetSegment(1).ToString(c.Text)));
    }
}
