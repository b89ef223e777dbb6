namespace Cyvidex.Text.Segmentation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection.Emit;
    using System.Text;

    /// <summary>
    /// Joins successive segments from one Segmenter into clusters of minClusterSize words, linked
    /// by separator; subclasses decide which end words are added at and which end they are trimmed
    /// from.
    /// </summary>
    public abstract class Clusterer : ISegmentEnumerator<string>
    {
        protected internal readonly Segmenter segmenter;

        private readonly FlowDirection flowDirection;

        protected StringBuilder clusterBuilder;
        protected string cluster;

        protected char separator;

        /// <summary>
        /// Holds the lengths of the words now in the cluster, oldest first, so the oldest one can
        /// be cut off after each cluster is built.
        /// </summary>
        protected Queue<int> trims;

        protected int minClusterSize;
        protected int maxClusterSize;

        protected Segment previousSegment;
        protected Segment currentSegment;

        /// <summary>
        /// Counts how many words from the last cluster carry over; after the first full cluster it
        /// stays at minClusterSize - 1, so each later MoveNext reads just one new word.
        /// </summary>
        int carriedCount;

        /// <summary>
        /// Called per syllable.
        /// </summary>
        protected abstract void Append(string segment);

        /// <summary>
        /// Called once per cluster assembly.
        /// </summary>
        protected abstract void Trim(int length);

        /// <summary>
        /// Called once per cluster assembly.
        /// </summary>
        protected abstract void Construct();

        /// <remarks>
        /// Whether a ligature or continuation is established between 
        /// contiguous syllables may be subject to flux. If we are moving
        /// from right to left we may encounter a whitespace, in which case
        /// the current cluster (textbox) must be cleared and the cluster
        /// reset.
        /// </remarks>
        protected abstract bool IsVoid();

        protected Clusterer(FlowDirection flowDirection, Segmenter segmenter,
            int minClusterSize, int maxClusterSize, char separator)
        {
            this.flowDirection = flowDirection;

            this.segmenter = segmenter;

            // Clusters must be of a fixed size; passing different minimum and maximum sizes
            // throws.
            if (minClusterSize != maxClusterSize)
                throw new NotImplementedException();

            this.minClusterSize = minClusterSize;
            this.maxClusterSize = maxClusterSize;

            this.separator = separator;

            this.previousSegment = Segment.Empty;
            this.currentSegment = Segment.Empty;

            this.clusterBuilder = new StringBuilder();
            this.trims = new Queue<int>(maxClusterSize);
        }

        object IEnumerator.Current
        {
            get { return cluster; }
        }

        public string Current
        {
            get { return cluster; }
        }

        public FlowDirection FlowDirection
        {
            get { return this.flowDirection; }
        }

        /// <summary>
        /// Equal to the cluster size because the sizes are always equal.
        /// </summary>
        public int CurrentSegmentCount
        {
            get { return this.minClusterSize; }
        }

        public int SentenceCount
        {
            get { return this.segmenter.SentenceCount; }
        }

        public bool IsVariableSized
        {
            get
            {
                return this.minClusterSize != this.maxClusterSize;
            }
        }

        public bool MoveNext()
        {
            // read the missing syllables and build grapheme.
            for (int i = carriedCount; i < minClusterSize; i++)
            {
                previousSegment = this.segmenter.Current;

                // If the words run out while a cluster is only partly filled, this returns false
                // and that part-cluster is never yielded.
                if (!this.segmenter.MoveNext()) { return false; }

                currentSegment = this.segmenter.Current;

                bool restarted = false;

                // if the previous item was not empty.
                if (previousSegment.Index != 0 || previousSegment.Length != 0)
                {
                    // A gap that holds something other than whitespace breaks the run, so the
                    // words gathered so far are dropped and the cluster starts again from this
                    // word.
                    if (this.IsVoid())
                    {
                        trims.Clear();
                        clusterBuilder.Remove(0, clusterBuilder.Length);

                        carriedCount = 0; // set the pointer to top.
                        // Set to 0 and then raised to 1 by the loop's i++, so the current word
                        // counts as the first word of the new cluster.
                        i = 0; // start over from the current segment.
                        restarted = true;
                    }
                }

                // 0 < x < sSize: "x - 1".
                if (!restarted && carriedCount + 1 < minClusterSize)
                    carriedCount++;

                trims.Enqueue(currentSegment.Length);
                Append(this.segmenter.CurrentString);
            }

            Construct();
            // Trims the oldest word and its separator, leaving the last minClusterSize - 1 words
            // for the next call.
            Trim(trims.Dequeue());

            return true;
        }

        /// <summary>
        /// Clears the carried-over state, the words in clusterBuilder with it.
        /// </summary>
        void reset()
        {
            this.carriedCount = 0;

            cluster = null;
            trims.Clear();
            clusterBuilder.Remove(0, clusterBuilder.Length);
        }

        public void Reset()
        {
            reset();
            segmenter.Reset();
        }

        public unsafe void Reset(char* pointer, int length)
        {
            reset();
            segmenter.Reset(pointer, length);
        }

        public unsafe void Reset(char* pointer, int length, int index)
        {
            reset();
            segmenter.Reset(pointer, length, index);
        }

        /// <summary>
        /// Disposes this enumerator. Do not call when implemented by a 
        /// <b>derived</b> type since ISegmentAggregate assumes the 
        /// ownership of the underlying <see cref="Segmenter"/>.
        /// </summary>
        public abstract void Dispose();
    }
}
