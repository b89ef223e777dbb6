/*
 * Checks FrequencyList built from text: lookups, orderings, statistics, adding and subtracting
 * lists, length counts and saving. Types are case-sensitive, and ties in frequency order fall back
 * to the ordinal alphabetical order in which upper case comes first. The assembly attribute turns
 * off parallel tests for the whole test assembly, whose tests share static state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Cyvidex.Counters;
using Cyvidex.Text;
using Cyvidex.Text.Segmentation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WordListTests
{
    [Fact]
    public void ListsATextWithTheDefaultSegmenter()
    {
        // "The" and "the" are separate types, "cat's" is kept whole, and an unknown type reads 0.
        var list = new FrequencyList("The cat sat. The cat's mat, the cat!");

        Assert.Equal(2, list["The"]);
        Assert.Equal(1, list["cat's"]);
        Assert.Equal(0, list["dog"]);
        Assert.Equal(new[] { "cat", "The", "cat's", "mat", "sat", "the" }, list.GetFrequencyOrder());
        Assert.Equal(new[] { "The", "cat", "cat's", "mat", "sat", "the" }, list.GetAlphabeticalOrder());

        var statistics = list.GetStatistics();
        Assert.Equal(6, statistics.TypeCount);
        Assert.Equal(8, statistics.TokenCount);
        Assert.Equal(2, statistics.SentenceCount);
        // 6 types over 8 tokens give 0.75.
        Assert.Equal(6 / 8.0, statistics.TypeTokenRatio);
    }

    [Fact]
    public void StandardizesTheRatioOverWholeChunksOnly()
    {
        // 1000 tokens of 10 types, 1000 of 20 types, then 500 that enter the totals alone.
        var text = new StringBuilder();
        for (int i = 0; i < 2500; i++)
            text.Append(Word(i < 1000 ? i % 10 : i % 20)).Append(' ');

        var statistics = new FrequencyList(text.ToString()).GetStatistics();

        Assert.Equal(2500, statistics.TokenCount);
        Assert.Equal(1000, statistics.StandardizationBasis);
        // The chunks give 10/1000 = 0.01 and 20/1000 = 0.02, whose mean is 0.015; the 500 tokens
        // left over make no whole chunk.
        Assert.Equal(0.015, statistics.StandardizedTypeTokenRatio, 10);
    }

    static string Word(int n)
    {
        // For example, n = 2 gives "wc".
        return "w" + (char)('a' + n);
    }

    [Fact]
    public void AddsAndSubtractsLists()
    {
        var list = new FrequencyList("a b b. c");
        var other = new FrequencyList("b c c. d!");

        list.Add(other);
        Assert.Equal(new[] { 1, 3, 3, 1 }, new[] { "a", "b", "c", "d" }.Select(t => list[t]));
        Assert.Equal(8, list.TokenCount);
        // 4 + 4 tokens; one sentence mark in the first list and two in the other give 3.
        Assert.Equal(3, list.SentenceCount);

        list.Subtract(other);
        Assert.Equal(new[] { "b", "a", "c" }, list.GetFrequencyOrder());
        // "d" drops to zero and is removed, leaving 3 types.
        Assert.Equal(3, list.TypeCount);
        Assert.Equal(1, list.SentenceCount);

        var clusters = new FrequencyList(new LeftToRightClusterer(Segmenter.CreateInstance(new SegmenterLogic(FlowDirection.LeftToRight)), 2));
        // A list of two-word clusters cannot be added to or subtracted from a list of words.
        Assert.Throws<ArgumentException>(() => list.Add(clusters));
        Assert.Throws<ArgumentException>(() => list.Subtract(clusters));
    }

    [Fact]
    public void CountsTheLengthsOfTokensAndOfTypes()
    {
        var list = new FrequencyList("the cat the dog a");

        var tokens = list.GetLengthCountsOf(CounterFocus.Tokens);
        // Token lengths are 3+3+3+3+1 = 13, and the types "the", "cat", "dog" and "a" give 10.
        Assert.Equal(13, tokens.TotalLength);
        Assert.Equal(4, tokens[3]);
        Assert.Equal(1, tokens[1]);

        var types = list.GetLengthCountsOf(CounterFocus.Types);
        Assert.Equal(10, types.TotalLength);
        Assert.Equal(3, types[3]);
    }

    [Fact]
    public void SavesAsPlainTextAndAsXml()
    {
        var list = new FrequencyList("b a b");
        string path = Path.GetTempFileName();
        try
        {
            list.Save(path, list.GetFrequencyOrder(), DataExportFormat.PlainText);
            // Each line holds an item and its count, separated by a comma, with no line break
            // after the last.
            Assert.Equal("b,2" + Environment.NewLine + "a,1", File.ReadAllText(path));

            list.Save(path, list.GetAlphabeticalOrder(), DataExportFormat.Xml);
            var items = XDocument.Load(path).Root.Elements("item").ToArray();
            Assert.Equal(new[] { "a", "b" }, items.Select(e => e.Value));
            // Each item becomes an "item" element in the given order, with its count in a "count"
            // attribute.
            Assert.Equal(new[] { "1", "2" }, items.Select(e => e.Attribute("count").Value));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
