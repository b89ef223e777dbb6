/*
 * Supplies comparisons for sorting concordances: by the text or length of the segment at
 * Target.Index, or by document URI through FileNameComparer or String.CompareTo. Compare defaults
 * to segment text and can be replaced. Target.Index is offset from the match, so 0 is the match
 * and -1 the word before it. Segment comparisons throw on unsegmented concordances.
 */
using System;
using System.Linq;
using Cyvidex.Sorting;

namespace Cyvidex.Text
{
  public class ConcordanceComparer
  {
    FileNameComparer fc;
    public Target Target;
    public Comparison<Concordance> Compare;

    public ConcordanceComparer(Target target)
    {
      this.Target = target;
      this.fc = new FileNameComparer();
      this.Compare = new Comparison<Concordance>(CompareBySegmentValue);
    }

    public int CompareByFileName(Concordance x, Concordance y)
    {
      return fc.Compare(x.DocumentUri, y.DocumentUri);
    }

    public int CompareByDocumentUri(Concordance x, Concordance y)
    {
      return x.DocumentUri.CompareTo(y.DocumentUri);
    }

    public int CompareBySegmentValue(Concordance x, Concordance y)
    {
      return x.CompareSegmentTo(Target.Index, y);
    }

    public int CompareByLength(Concordance x, Concordance y)
    {
      return x.GetSegment(Target.Index).Length.CompareTo(y.GetSegment(Target.Index).Length);
    }
  }
}
