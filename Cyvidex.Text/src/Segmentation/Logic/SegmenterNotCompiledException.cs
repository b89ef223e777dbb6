using System;

namespace Cyvidex.Text.Segmentation.Logic
{
    /// <summary>
    /// Thrown when a segmenter type cannot be created from its builder.
    /// </summary>
    public class SegmenterNotCompiledException : Exception
    {
        public SegmenterNotCompiledException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
