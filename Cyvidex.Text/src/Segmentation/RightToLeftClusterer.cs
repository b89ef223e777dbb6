/*
 * Mirrors the left-to-right clusterer for a segmenter that reads backwards. Words arrive
 * last-first, so each is inserted at the front, preceded by a separator, which keeps the cluster
 * in text order.
 */
namespace Cyvidex.Text.Segmentation
{
    /// <summary>
    /// Enumerator for righttoleft text features.
    /// </summary>
    public sealed class RightToLeftClusterer : Clusterer
    {
        public RightToLeftClusterer(Segmenter segmenter, int clusterSize)
            : this(segmenter, clusterSize, clusterSize, ' ')
        {
        }

        public RightToLeftClusterer(Segmenter segmenter, int minClusterSize,
            int maxClusterSize, char separator)
            : base(FlowDirection.RightToLeft, segmenter, minClusterSize,
                maxClusterSize, separator)
        {
        }

        protected override void Append(string segment)
        {
            // After each Append the builder starts with a separator, which Construct skips; Trim
            // removes the last word plus the separator before it, and that word is the oldest one
            // read. For "a big dog" with size 2, " big dog" gives "big dog" and " big" is left
            // over.
            clusterBuilder.Insert(0, segment);
            clusterBuilder.Insert(0, separator);
        }

        protected override void Trim(int length)
        {
            clusterBuilder.Remove(clusterBuilder.Length - (length + 1),
                length + 1);
        }

        protected override void Construct()
        {
            cluster = clusterBuilder.ToString(1, clusterBuilder.Length - 1);
        }

        unsafe protected override bool IsVoid()
        {
            // Checks the gap between the end of the current word, which is earlier in the text,
            // and the start of the previous one.
            for (int i = previousSegment.Index - 1;
                i > currentSegment.Index + currentSegment.Length - 1; i--)
            {
                if (!char.IsWhiteSpace(segmenter.s[i]))
                    return true;
            }

            return false;
        }

        public override void Dispose()
        {
        }
    }
}
