/*
 * Holds frequency-list figures: token, type and sentence counts, plus a standardized type-token
 * ratio that is stored precomputed with its cluster size and basis. The plain ratio is derived on
 * each read.
 */
namespace Cyvidex.Text
{
    public struct FrequencyListStatistics
    {
        private readonly int tokenCount;
        private readonly int typeCount;
        private readonly int sentenceCount;

        private readonly int clusterSize;
        private readonly int sttrBasis;
        private readonly double sttr;

        /// <summary>
        /// Takes typeCount before tokenCount, the reverse of the field order, so callers must pass
        /// arguments in this order.
        /// </summary>
        internal FrequencyListStatistics(int typeCount, int tokenCount, int sentenceCount,
            int clusterSize, int sttrBasis, double sttr)
        {
            this.tokenCount = tokenCount;
            this.typeCount = typeCount;
            this.sentenceCount = sentenceCount;

            this.clusterSize = clusterSize;
            this.sttrBasis = sttrBasis;
            this.sttr = sttr;
        }

        /// <summary>
        /// The default value, with every figure zero.
        /// </summary>
        internal static readonly FrequencyListStatistics Empty = new FrequencyListStatistics();

        public int TokenCount { get { return tokenCount; } }
        public int TypeCount { get { return typeCount; } }
        public int SentenceCount { get { return sentenceCount; } }

        public int ClusterSize { get { return clusterSize; } }
        public int StandardizationBasis { get { return sttrBasis; } }

        /// <summary>
        /// Example: 50 types over 200 tokens gives 0.25; with zero tokens, as in Empty, 0.0/0
        /// yields NaN.
        /// </summary>
        public double TypeTokenRatio { get { return (double)TypeCount / TokenCount; } }
        public double StandardizedTypeTokenRatio { get { return sttr; } }
    }
}
