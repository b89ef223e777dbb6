/*
 * Implements a layer that replaces every regex match with a replacement string, then passes the
 * changed text to any sublayers.
 */
namespace Cyvidex.Text.Filters {
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public class RegexReplaceLayer : Layer {
        protected internal Regex regex;
        private string replacement;

        public RegexReplaceLayer(string pattern, string replacement)
            : this (pattern, replacement, "None", null) { }

        public RegexReplaceLayer(string pattern, string replacement, string options, List<Layer> layers) {
            // The two-argument constructor supplies "None" as options.
            this.regex = new Regex(pattern, Enum<RegexOptions>.Parse(options));
            this.replacement = replacement;
            this.layers = layers;
        }

        public Regex Regex {
            get { return regex; }
            set { regex = value; }
        }

        public string Replacement {
            get { return replacement; }
            set { replacement = value; }
        }

        public override string ApplyTo(string value) {
            // With pattern "a", replacement "b" and input "cat", result becomes "cbt", which
            // differs from the input, so the base call runs the sublayers on it.
            result = regex.Replace(value, replacement);
            return base.ApplyTo(value);
        }
    }
}
