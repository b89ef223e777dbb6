/*
 * Builds word n-grams while reading forward. Clusterer.MoveNext passes each word to Append,
 * Construct produces the joined cluster, and Trim then drops the oldest word, so the window slides
 * by one word on each call.
 */
namespace Cyvidex.Text.Segmentation
{
    /// <summary>
    /// Enumerator for lefttoright text features.
    /// </summary>
    public sealed class LeftToRightClusterer : Clusterer
    {
        public LeftToRightClusterer(Segmenter segmenter, int clusterSize)
            : this(segmenter, clusterSize, clusterSize, ' ')
        {
        }

        public LeftToRightClusterer(Segmenter segmenter,
            int minClusterSize, int maxClusterSize, char separator)
            : base(FlowDirection.LeftToRight, segmenter, minClusterSize,
                maxClusterSize, separator)
        {
        }

        protected override void Append(string segment)
        {
            // After each Append the builder ends in a separator, which Construct cuts off; Trim
            // removes length + 1 characters for the word and its separator. For "a big dog" with
            // size 2, the builder holds "a big ", the cluster is "a big", and "big " is left over.
            clusterBuilder.Append(segment);
            clusterBuilder.Append(separator);
        }

        protected override void Trim(int length)
        {
            clusterBuilder.Remove(0, length + 1);
        }

        protected override void Construct()
        {
            cluster = clusterBuilder.ToString(0, clusterBuilder.Length - 1);
        }

        unsafe protected override bool IsVoid()
        {
            // Returns true when anything other than whitespace, such as punctuation, lies between
            // the end of the previous word and the start of the current one, which makes the
            // clusterer start over.
            for (int i = previousSegment.Index + previousSegment.Length;
                i < currentSegment.Index; i++)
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
