/*
 * Exercises word segmenters, both compiled from a SegmenterLogic and written by hand, together
 * with clusterers that pair adjacent words. Read pins a string, resets the segmenter over it and
 * drains an enumerator, which may be the segmenter itself or a clusterer that reads from it.
 * Sentence counts are read from the segmenter after a pass has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cyvidex.Text;
using Cyvidex.Text.Segmentation;
using Cyvidex.Text.Segmentation.Customization;
using Xunit;

public class SegmentationTests
{
    /// <summary>
    /// The pointer is valid only inside fixed, so every item is read before the block ends.
    /// </summary>
    static unsafe List<string> Read(ISegmentEnumerator<string> enumerator, Segmenter segmenter, string text)
    {
        var items = new List<string>();
        fixed (char* pointer = text)
        {
            segmenter.Reset(pointer, text.Length);
            while (enumerator.MoveNext())
                items.Add(enumerator.Current);
        }
        return items;
    }

    [Fact]
    public void CompilesSegmentersWithAnExtensionAndSentenceCounting()
    {
        var logic = new SegmenterLogic(FlowDirection.LeftToRight);
        logic.CountSentences = true;
        // The apostrophe joins only between two letters, so "Don't" stays whole while "'o'" gives
        // "o".
        logic.CharacterCheck.Extensions.Add("'", RelativePosition.Between, CharMethods.IsLetter);
        Segmenter segmenter = Segmenter.CreateInstance(logic);

        Assert.Equal(new[] { "Don't", "stop", "Go", "o" }, Read(segmenter, segmenter, "Don't stop. Go! 'o'"));
        // The ". " and "! " close two sentences; the text has no closing mark at its end.
        Assert.Equal(2, segmenter.SentenceCount);

        logic.FlowDirection = FlowDirection.RightToLeft;
        segmenter = Segmenter.CreateInstance(logic);
        // Right-to-left reading gives the same words in reverse order.
        Assert.Equal(new[] { "o", "Go", "stop", "Don't" }, Read(segmenter, segmenter, "Don't stop. Go! 'o'"));

        // An extension with no position condition joins the segment wherever it stands; its set
        // may be longer than a short branch reaches.
        logic = new SegmenterLogic(FlowDirection.LeftToRight);
        logic.CharacterCheck.Extensions.Add(new CharacterCheckExtension("'-_#@$%&*+=~^|/<>{}[]"));
        segmenter = Segmenter.CreateInstance(logic);
        // The leading hyphen of "-e-mail" is kept, since the extension applies at any position.
        Assert.Equal(new[] { "-e-mail", "x_y" }, Read(segmenter, segmenter, "-e-mail, x_y. "));
        logic.CountSentences = true;
        segmenter = Segmenter.CreateInstance(logic);
        Assert.Equal(new[] { "-e-mail", "x_y" }, Read(segmenter, segmenter, "-e-mail, x_y. "));
        // Counting sentences leaves the words unchanged and counts the one period.
        Assert.Equal(1, segmenter.SentenceCount);
    }

    [Fact]
    public void CountsSentencesRightToLeftAsFromLeftToRight()
    {
        var logic = new SegmenterLogic(FlowDirection.RightToLeft);
        logic.CountSentences = true;
        Segmenter compiled = Segmenter.CreateInstance(logic);
        Segmenter written = new RightToLeftWordSegmenter();

        // "one.two" is split at the period even without a space, and each of the three marks
        // counts as a sentence.
        Assert.Equal(new[] { "three", "two", "one" }, Read(compiled, compiled, "one.two. three!"));
        Assert.Equal(new[] { "three", "two", "one" }, Read(written, written, "one.two. three!"));
        Assert.Equal(3, compiled.SentenceCount);
        Assert.Equal(3, written.SentenceCount);
    }

    [Fact]
    public void ReadsWordsWithTheHandWrittenSegmenter()
    {
        Segmenter segmenter = new LeftToRightWordSegmenter();

        // Unlike the extension above, this segmenter drops the hyphen in "-y", and "..." counts as
        // a single sentence.
        Assert.Equal(new[] { "e-mail", "don't", "x", "y" }, Read(segmenter, segmenter, "e-mail, don't... x -y"));
        Assert.Equal(1, segmenter.SentenceCount);
    }

    [Fact]
    public unsafe void ClustersWordsInBothDirections()
    {
        Segmenter segmenter = Segmenter.CreateInstance(new SegmenterLogic(FlowDirection.LeftToRight));
        var clusterer = new LeftToRightClusterer(segmenter, 2);
        // Pairs do not cross the period, so there is no "c d".
        Assert.Equal(new[] { "a b", "b c", "d e" }, Read(clusterer, segmenter, "a b c. d e"));
        fixed (char* pointer = "f g")
        {
            // Resetting the clusterer directly over a new text starts it over.
            clusterer.Reset(pointer, 3);
            Assert.True(clusterer.MoveNext());
            Assert.Equal("f g", clusterer.Current);
        }

        segmenter = Segmenter.CreateInstance(new SegmenterLogic(FlowDirection.RightToLeft));
        Assert.Equal(new[] { "d e", "b c", "a b" }, Read(new RightToLeftClusterer(segmenter, 2), segmenter, "a b c. d e"));
    }

    [Fact]
    public unsafe void FindsTheWordAtAMatchOnAnyThread()
    {
        string text = "so unhappy people";
        Segment word = Segment.Empty;
        var thread = new Thread(() =>
        {
            fixed (char* pointer = text)
                word = Common.GetWordAt(pointer, text.Length, 5, 4);
        });
        thread.Start();
        thread.Join();

        Assert.Equal("unhappy", word.ToString(text));
    }

    [Fact]
    public void SavesTheModuleOfCompiledSegmenters()
    {
        // A unique name keeps runs from colliding on the files the module writes.
        string name = "Segmenters" + Guid.NewGuid().ToString("N");
        var module = new SegmenterModuleBuilder(name);
        module.DefineSegmenter("Words").Compile(new SegmenterLogic(FlowDirection.LeftToRight)).CreateType();

        module.Save(name + "Copy.dll");

        Assert.True(File.Exists(name + "Copy.dll"));
        File.Delete(name + ".dll");
        File.Delete(name + "Copy.dll");
    }
}
