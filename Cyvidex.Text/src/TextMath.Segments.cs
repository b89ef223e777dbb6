using System;

namespace Cyvidex.Text
{
    partial class TextMath
    {
        public static class Segments
        {
            /// <summary>
            /// Divides the String into divisor of segments.
            /// </summary>
            public static Segment[] Divide(int index, int length, int divisor)
            {
                // The segment length is rounded down, so any remainder becomes one extra short
                // segment; for example, a length of 10 divided by 3 gives lengths 3, 3, 3 and 1. It
                // is at least 1, so a length of 2 divided by 3 gives lengths 1 and 1.
                return Segment(index, length, Math.Max(1, length / divisor));
            }

            public static Segment[] Segment(int index, int length, int segmentLength)
            {
                // The segment count comes from length, so the segments reach index + length.
                int count = (int)Math.Ceiling((double)length / segmentLength);

                int endIndex = index + length;

                Segment[] segments = new Segment[count];

                for (int i = 0; i < count; i++)
                {
                    Segment segment = new Segment(index + (i * segmentLength), segmentLength);

                    // Cuts the last segment so it ends at endIndex.
                    if (segment.Index + segment.Length >= endIndex)
                        segment.Length = endIndex - segment.Index;

                    segments[i] = segment;
                }

                return segments;
            }

            public static void Shift(Segment[] segments, int offset)
            {
                for (int i = 0; i < segments.Length; i++)
                {
                    // Segments with zero length are not moved.
                    if (segments[i].Length > 0)
                        segments[i].Index -= offset;
                }
            }
        }
    }
}
