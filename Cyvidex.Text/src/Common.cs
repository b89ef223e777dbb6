/*
 * Holds shared text helpers: a default segmenter setup built once in the static constructor,
 * per-thread word segmenters, two compiled regexes, pattern checks and a word-list file reader.
 * GetWordAt pairs the calling thread's right-to-left and left-to-right segmenters, so each thread
 * reads with its own segmenter instances.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Cyvidex.Text.Segmentation;
using Cyvidex.Text.Segmentation.Customization;

namespace Cyvidex.Text
{
  public static class Common
  {
    public static SegmenterModuleBuilder CustomizationModule = new SegmenterModuleBuilder("Cyvidex.Text.Customization");
    internal static SegmenterLogic DefaultSegmenterLogic = new SegmenterLogic(FlowDirection.LeftToRight);
    internal static Type DefaultSegmenterType;
    /// <summary>
    /// Each thread gets its own instance, created on its first use of Value, because segmenters
    /// keep a reading position between Reset and MoveNext calls.
    /// </summary>
    internal static readonly ThreadLocal<LeftToRightWordSegmenter> LeftToRightWordSegmenter = new ThreadLocal<LeftToRightWordSegmenter>(() => new LeftToRightWordSegmenter());
    internal static readonly ThreadLocal<RightToLeftWordSegmenter> RightToLeftWordSegmenter = new ThreadLocal<RightToLeftWordSegmenter>(() => new RightToLeftWordSegmenter());

    static Common()
    {
      Common.DefaultSegmenterLogic.CountSentences = true;
      Common.DefaultSegmenterLogic.CharacterCheck.Extensions.Add("'", RelativePosition.Between, Common.DefaultSegmenterLogic.CharacterCheck.BaseMethod.Info);
      // This runs last so that the type is created only after sentence counting and the apostrophe
      // extension are set on the logic.
      Common.DefaultSegmenterType = Segmenter.CreateType(Common.DefaultSegmenterLogic);
    }

    /// <summary>
    /// Compares the full XName, namespace included, and returns false for an element with no
    /// attributes.
    /// </summary>
    internal static Boolean HasAttribute(XElement element, XName attributeName)
    {
      foreach (var att in element.Attributes())
        if (att.Name == attributeName)
          return true;
      return false;
    }

    /// <summary>
    /// Accepts any non-empty string. A null pattern throws on Length.
    /// </summary>
    public static bool PatternIsOk(string pattern)
    {
      return pattern.Length > 0;
    }

    public static bool PatternIsOk(Regex pattern)
    {
      return pattern.ToString().Length > 0;
    }

    public static class Patterns
    {
      public static Regex Punctuation = new Regex(@"\p{P}", RegexOptions.Compiled);
      public static Regex ExcessiveSpace = new Regex(@"\s{2,}", RegexOptions.Compiled);
    }

    public static class IO
    {
      public static string ReadAllTextForWordListing(string path)
      {
        // Reads with code page 1250, then upper-cases the text with the current culture.
        return System.IO.File.ReadAllText(path, Encoding.GetEncoding(1250)).ToUpper();
      }
    }

    /// <summary>
    /// The match position is relative to pointer. The segment returned is the match as widened by
    /// GetSegmentAt, as Resection does when keep is false.
    /// </summary>
    public static unsafe Segment GetWordAt(char* pointer, int length, int matchIndex, int matchLength)
    {
      return Segmenter.GetSegmentAt(RightToLeftWordSegmenter.Value, LeftToRightWordSegmenter.Value, matchIndex, matchLength, pointer, length);
    }
  }
}
