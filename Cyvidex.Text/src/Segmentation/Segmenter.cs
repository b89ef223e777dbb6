/*
 * Base of the word segmenters. It holds a raw char buffer (s, e, length) and a scan pointer ip,
 * and exposes the last word found as the half-open range ss..se, either as a Segment of offsets
 * from s or as a new string. Derived types implement MoveNext to move ss, se and ip, and
 * InitialIndex to choose where a Reset without an index starts. CreateType and CreateInstance
 * compile a SegmenterLogic into a derived type and instantiate it, and GetSegmentAt runs a
 * backward and a forward segmenter around a match to widen it to whole words.
 */
namespace Cyvidex.Text.Segmentation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection.Emit;

    using Cyvidex.Text.Segmentation.Customization;
    using Cyvidex.Text.Segmentation.Logic;

    public abstract unsafe class Segmenter : ISegmentEnumerator<Segment>,
        ISegmentEnumerator<string>
    {
        public readonly FlowDirection FlowDirection;

        /// <summary>
        /// These are raw pointers into caller memory; nothing here copies the buffer, so it must
        /// stay pinned and alive for as long as MoveNext and Current are used.
        /// </summary>
        protected internal char* s;
        protected internal char* e;
        protected internal int length;
        protected internal char* ip;
        public char* ss;
        public char* se;

        /// <summary>
        /// Derived MoveNext implementations raise SentenceCount, and each Reset sets it.
        /// </summary>
        public int SentenceCount;

        protected abstract int InitialIndex { get; }

        public abstract bool MoveNext();

        public abstract void Dispose();

        protected Segmenter(FlowDirection direction)
        {
            this.FlowDirection = direction;
        }

        protected Segmenter(FlowDirection direction, char* pointer,
            int length, int index)
        {
            this.FlowDirection = direction;
            Reset(pointer, length, index, 0);
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        string IEnumerator<string>.Current
        {
            // Both string views copy the current range into a new string on every read.
            get { return new string(this.ss, 0, (int)(se - ss)); }
        }

        public Segment Current
        {
            get
            {
                // Offsets count from s, so after a Reset with a start index the Index still counts
                // from the start of the buffer.
                return new Segment((int)(ss - s), (int)(se - ss));
            }
        }

        /// <summary>
        /// Implements <see cref="ISegmentEnumerator{String}.CurrentString"/>.
        /// </summary>
        public string CurrentString
        {
            get { return new string(this.ss, 0, (int)(se - ss)); }
        }

        /// <summary>
        /// Gets 1. Implements <see cref="ISegmentEnumerator{Segment}.CurrentSegmentCount"/>.
        /// </summary>
        public int CurrentSegmentCount
        {
            get { return 1; }
        }

        public void Reset()
        {
            // Reuses the stored buffer, starts at InitialIndex and sets SentenceCount back to
            // zero.
            Reset(this.s, this.length, this.InitialIndex, 0);
        }

        public void Reset(char* pointer, int length, bool resetSentenceCount)
        {
            // we're off
            if (this.FlowDirection == FlowDirection.RightToLeft)
                this.length = length;

            // For right-to-left types InitialIndex returns length, which is why length is stored
            // first. Passing false keeps the running SentenceCount, so counts can add up over
            // several buffers.
            Reset(pointer, length, this.InitialIndex,
                resetSentenceCount ? 0 : this.SentenceCount);
        }

        public void Reset(char* pointer, int length)
        {
            // we're off
            if (this.FlowDirection == FlowDirection.RightToLeft)
                this.length = length;

            Reset(pointer, length, this.InitialIndex);
        }

        public void Reset(char* pointer, int length, int index)
        {
            Reset(pointer, length, index, 0);
        }

        public void Reset(char* pointer, int length, int index, int sentenceCount)
        {
            // ss and se start at the buffer start, so Current is an empty segment before the first
            // MoveNext; index counts from pointer, and e points one past the last char.
            this.s = this.ss = this.se = pointer;
            this.length = length;
            this.ip = pointer + index;
            this.e = pointer + length;
            SentenceCount = sentenceCount;
        }

        /// <summary>
        /// Creates a customized <see cref="Segmenter"/>
        /// with the defined <see cref="SegmenterLogic"/>.
        /// </summary>
        /// <param name="logic">
        /// An exceptionally succinct expression tree which defines the logic 
        /// of a custom <see cref="Segmenter"/> structured as a DOM tree with
        /// <see cref="SegmenterLogic"/> as root.
        /// </param>
        /// <returns>The <see cref="Type"/> of the <see cref="SegmenterLogic"/>
        /// compiled <see cref="Segmenter"/> derivation.</returns>
        public static Type CreateType(SegmenterLogic logic)
        {   
            // Every call defines and bakes a new, randomly named type in the shared module, so
            // repeated calls with the same logic give distinct types.
            return Common.CustomizationModule.DefineSegmenter().
                 Compile(logic).CreateType();
        }

        public static Segmenter CreateInstance(SegmenterLogic logic)
        {
            return CreateInstance(CreateType(logic));
        }

        public static Segmenter CreateInstance(SegmenterLogic logic, char* pointer, int length)
        {
            return CreateInstance(CreateType(logic), pointer, length);
        }

        public static Segmenter CreateInstance(SegmenterLogic logic, char* pointer, int length, int index)
        {
            return CreateInstance(CreateType(logic), pointer, length, index);
        }

        public static Segmenter CreateInstance(Type type)
        {
            // GetConstructor(Type.EmptyTypes) looks up a public parameterless instance
            // constructor.
            return (Segmenter)type.GetConstructor(Type.EmptyTypes).Invoke(null);
        }

        public static Segmenter CreateInstance(Type type, char* pointer, int length)
        {
            // The instance is created without a buffer and then pointed at one, starting at the
            // type's InitialIndex.
            Segmenter segmenter = CreateInstance(type);
            segmenter.Reset(pointer, length);
            return segmenter;

        }
        public static Segmenter CreateInstance(Type type, char* pointer, int length, int index)
        {
            Segmenter segmenter = CreateInstance(type);
            segmenter.Reset(pointer, length, index);
            return segmenter;
        }

        internal static Segment GetSegmentAt(Segmenter rle, Segmenter lre,
            int matchIndex, int matchLength, char* pointer, int length)
        {
            if (rle.FlowDirection != FlowDirection.RightToLeft)
                throw new ArgumentException("", "rle");

            if (lre.FlowDirection != FlowDirection.LeftToRight)
                throw new ArgumentException("", "lre");

            // The backward scan starts just after the first character of the match, so its first
            // word is the one containing the match start, and its ss gives that word's start.
            rle.Reset(pointer, length, matchIndex + 1);
            // Starts the left-to-right scan two characters before the match end, but not before
            // the text.
            lre.Reset(pointer, length, Math.Max(0, matchIndex + matchLength - 1 - 1));

            rle.MoveNext();
                                    
            int segmentIndex = (int)(rle.ss - pointer);

            lre.MoveNext();

            // The result runs from the backward word's start to the forward word's end, so a match
            // across several words covers all of them. For "the cat sat" with a match at index 5
            // and length 2, ss is 4 and se is 7, giving (4, 3), which is "cat".
            int segmentLength = ((int)(lre.se - pointer)) - segmentIndex;

            return new Segment(segmentIndex, segmentLength);
        }
    }   
}
