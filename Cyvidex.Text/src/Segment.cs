/*
 * Marks a stretch of text by start index and length, and copies that stretch out of either a
 * string or a raw character buffer.
 */
using System;

namespace Cyvidex.Text
{
    public struct Segment
    {
        public int Index;
        public int Length;

        public Segment(int index, int length)
        {
            this.Index = index;
            this.Length = length;
        }

        public static readonly Segment Empty = new Segment();
        /// <summary>
        /// Copies Length chars starting at pointer plus Index, so the buffer must hold at least
        /// Index + Length chars.
        /// </summary>
        public unsafe string ToString(char* pointer) { return new string(pointer, Index, Length); }
        /// <summary>
        /// The segment's part of text.
        /// </summary>
        public string ToString(string text) { return text.Substring(Index, Length); }
    }
}
