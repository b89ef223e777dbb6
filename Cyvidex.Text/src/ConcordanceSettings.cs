/*
 * Pairs a match pattern with the context span to take around each match, as a read-only value;
 * Empty is the default instance, with a null pattern and a default span.
 */
using System.Text.RegularExpressions;

namespace Cyvidex.Text
{
    using System;

    public struct ConcordanceSettings
    {
        private Regex pattern;
        private Span span;

        public static readonly ConcordanceSettings Empty = new ConcordanceSettings();

        public ConcordanceSettings(Regex pattern, Span span)
        {
            this.pattern = pattern;
            this.span = span;
        }

        public Span Span
        {
            get { return this.span; }
        }

        public Regex Pattern
        {
            get { return this.pattern; }
        }
    }
}
