/*
 * Gathers the settings for a segmenter: flow direction, a character check with its extensions, and
 * whether to count sentences.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

using Cyvidex.Text.Segmentation.Customization;

namespace Cyvidex.Text.Segmentation
{
    public class SegmenterLogic
    {
        public FlowDirection FlowDirection;
        public CharacterCheck CharacterCheck;

        public bool CountSentences;

        /// <summary>
        /// Defaults the base test to Char.IsLetter(char).
        /// </summary>
        public SegmenterLogic(FlowDirection direction)
            : this(direction, CharMethods.IsLetter) { }

        public SegmenterLogic(FlowDirection direction, MethodInfo characterCheckBaseMethod)
        {
            this.FlowDirection = direction;
            this.CharacterCheck = new CharacterCheck(characterCheckBaseMethod);
        }

        public override string ToString()
        {
            // Joins the parts with no separator between them.
            return String.Concat(FlowDirection.ToString(),
                CharacterCheck.BaseMethod.Info.Name,
                CharacterCheck.Extensions.ToString(), CountSentences.ToString());
        }

        internal bool IsVoidIsNeeded
        {
            get { return this.CharacterCheck.Extensions.Count > 0 || this.CountSentences; }
        }
    }
}
