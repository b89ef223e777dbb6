/*
 * Scans a char buffer forward and yields each word as the range ss..se: a run of letters or
 * digits, where an apostrophe or hyphen between two letters or digits stays inside the word. Any
 * other character ends a word, and a '.', '?' or '!' right after a letter or digit raises
 * SentenceCount.
 */
namespace Cyvidex.Text.Segmentation
{
    using System;

    [Obsolete("This class will be removed. Use Segmenter.CreateInstance.")]
    public sealed unsafe class LeftToRightWordSegmenter : Segmenter
    {
        public LeftToRightWordSegmenter()
            : base(FlowDirection.LeftToRight)
        {
        }

        public LeftToRightWordSegmenter(char* pointer, int length)
            : base(FlowDirection.LeftToRight, pointer, length, 0)
        {
        }

        public LeftToRightWordSegmenter(char* pointer, int length, int index)
            : base(FlowDirection.LeftToRight, pointer, length, index)
        {
        }

        protected override int InitialIndex
        {
            get { return 0; }
        }

        public override bool MoveNext()
        {
            if (ip == e)
                return false;

            while (true)
            {
                // Each pass starts a word at ip; a separator in the first position moves ip by one
                // and the pass restarts, so runs of separators are skipped.
                ss = ip;
                se = ip;

                bool restart = false;

                while (se < e)
		        {
			        if (IsVoid(se))
			        {
				        // ip moves past the separator. For "hi, yo" the first call stops at ','
				        // with "hi" as the word and ip on the space.
				        ip = se + 1;
				        if (se == ss) { restart = true; break; }
				        return ip != e || se > ss;
			        }
			        se++;
		        }

                if (restart)
                    continue;

                break;
            }

            // The word ran to the end of the buffer; ip is pinned at e so the next call returns
            // false, and an empty final run returns false at once.
            ip = e;
	        return se > ss;
        }
            
        private bool IsVoid(char* p)
        {
	        if (char.IsLetterOrDigit(*p)) { return false; } // Alphabetic check.

	        if (*p == '\'' || *p == '-')
	        {
		        // The bounds checks keep p[-1] and p[1] inside the buffer, so a hyphen or
		        // apostrophe at either end of the buffer ends the word.
		        if (p - 1 >= s && p + 1 < e && char.IsLetterOrDigit(p[-1]) && char.IsLetterOrDigit(p[1]))
			        return false;
		
		        return true;
	        }
	        if (*p == '.' || *p == '?' || *p == '!')
	        {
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
