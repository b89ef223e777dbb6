/*
 * Applies the same word rules as the forward segmenter but scans from ip back toward s. ss moves
 * left until the character before it is a separator, while se stays where the scan began. The
 * default start index is the buffer length, so a fresh reset reads the last word first.
 */
namespace Cyvidex.Text.Segmentation
{
    using System;

    [Obsolete("This class will be removed. Use Segmenter.CreateInstance.")]
    public sealed unsafe class RightToLeftWordSegmenter : Segmenter
    {
        public RightToLeftWordSegmenter()
            : base(FlowDirection.RightToLeft)
        {
        }

        public RightToLeftWordSegmenter(char* pointer, int length)
            : base(FlowDirection.RightToLeft, pointer, length, length)
        {
        }

        public RightToLeftWordSegmenter(char* pointer, int length, int index)
            : base(FlowDirection.RightToLeft, pointer, length, index)
        {
        }

        protected override int InitialIndex
        {
            get { return this.length; }
        }

        public override bool MoveNext()
        {
            // return false if we have read off sources end.
            if (ip == s)
                return false;

            while (true)
            {
                // When the character just left of ip is a separator, ip moves onto it and the pass
                // restarts, so runs of separators are skipped.
                se = ip;
                ss = ip;

                bool restart = false;

                while (ss > s)
                {
                    if (IsVoid(ss - 1))
                    {
                        // ip lands on the separator, which becomes the exclusive end of the next
                        // word. For "hi, yo" read from the end, the first call gives "yo" with ip
                        // on the space, and the second skips the comma and gives "hi".
                        ip = ss - 1;
                        if (ss == se) { restart = true; break; }
                        return ip != s || ss < se;
                    }
                    ss--;
                }

                if (restart)
                    continue;

                break;
            }

            // The word reached the buffer start; ip is pinned at s so the next call returns false.
            ip = s;
            return ss < se;
        }
           
        private bool IsVoid(char* p)
        {
            if (char.IsLetterOrDigit(*p)) { return false; }

            if (*p == '\'' || *p == '-')
            {
                if (p - 1 >= s && p + 1 < e && char.IsLetterOrDigit(p[-1])
                    && char.IsLetterOrDigit(p[1]))
                    return false;

                return true;
            }

            if (*p == '.' || *p == '?' || *p == '!')
            {
                // As left to right, a sentence mark counts only when a letter or digit comes just
                // before it, so "..." is counted once.
                if (p - 1 >= s && char.IsLetterOrDigit(p[-1]))
                    SentenceCount++;
            }

            return true;
        }

        public override void Dispose()
        {
        }
    }
}
