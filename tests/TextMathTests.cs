/*
 * Checks TextMath's counting of the lists that hold a type, its keyword statistics and its helpers
 * for dividing and shifting segments. The expected numbers are traced by hand from the inputs.
 */
using System;
using System.Linq;
using Cyvidex.Counters;
using Cyvidex.Text;
using Xunit;

public class TextMathTests
{
    [Fact]
    public void CountsTheListsThatHoldAType()
    {
        var table = new Hashtable<string, FrequencyList>();
        table.Add("a", new FrequencyList("cat dog"));
        table.Add("b", new FrequencyList("cat"));
        table.Add("c", new FrequencyList("cow"));
        // The list removed from the table must no longer be counted.
        table.Remove("c");

        Assert.Equal(2, TextMath.CountTypeInFrequencyListTable("cat", table));
        Assert.Equal(1, TextMath.CountTypeInFrequencyListTable("dog", table));
        Assert.Equal(0, TextMath.CountTypeInFrequencyListTable("cow", table));
        Assert.Equal(1, TextMath.CountTypeInFrequencyListTable("cat", new Hashtable<string, FrequencyList>()));
        // A null type throws ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => TextMath.CountTypeInFrequencyListTable(null, table));
    }

    [Fact]
    public void ComputesTheFormulas()
    {
        // With expected values of 15 each, 2*(10 ln(10/15) + 20 ln(20/15)) is about 3.398.
        Assert.Equal(3.398, TextMath.Formula.LogLikelihood(10, 20, 100, 100), 3);
        // For the second corpus: 200*(10+20)/(100+200) = 20.
        Assert.Equal(20.0, TextMath.Formula.ExpectedValue(2, 10, 20, 100, 200));
        Assert.Throws<ArgumentException>(() => TextMath.Formula.ExpectedValue(3, 10, 20, 100, 200));
        // (10-15)²/15 + (20-15)²/15 = 50/15 = 10/3.
        Assert.Equal(10 / 3.0, TextMath.Formula.ChiSquarePearson(10, 20, 100, 100), 10);
    }

    [Fact]
    public void DividesSegmentsAndShiftsThem()
    {
        Assert.Equal(new[] { 3, 3, 3, 1 }, TextMath.Segments.Divide(0, 10, 3).Select(s => s.Length));
        Assert.Equal(new[] { 1, 1 }, TextMath.Segments.Divide(0, 2, 3).Select(s => s.Length));

        var segments = TextMath.Segments.Segment(5, 10, 3);
        // Pieces start at 5 and step by 3, and the last one keeps the remaining 1 character.
        Assert.Equal(new[] { 5, 8, 11, 14 }, segments.Select(s => s.Index));
        Assert.Equal(new[] { 3, 3, 3, 1 }, segments.Select(s => s.Length));

        segments[3].Length = 0;
        TextMath.Segments.Shift(segments, 5);
        // Shifting by 5 moves the three non-empty pieces, while the zero-length piece stays at 14.
        Assert.Equal(new[] { 0, 3, 6, 14 }, segments.Select(s => s.Index));
    }
}
