/*
 * Describes a set of extra characters, optionally tied to a position condition, and compares two
 * such entries by their conditions' relative positions only.
 */
using System;
using System.Collections.Generic;

namespace Cyvidex.Text.Segmentation
{
    public class CharacterCheckExtension
    {
        public HashSet<char> Characters;
        public PositionCondition PositionCondition;

        public CharacterCheckExtension(String value)
        {
            // Duplicate characters collapse: "aab" yields {a, b}.
            Characters = new HashSet<Char>(value);
            this.PositionCondition = null;
        }

        public CharacterCheckExtension(String value, PositionCondition condition)
        {
            Characters = new HashSet<Char>(value);
            this.PositionCondition = condition;
        }

        public bool ConditionEquals(CharacterCheckExtension extension)
        {
            // Two missing conditions match, and one missing with one present do not; otherwise
            // only Position is compared, so differing base methods still count as equal.
            if (this.PositionCondition == null && extension.PositionCondition == null)
                return true;
            if (this.PositionCondition != null && extension.PositionCondition == null)
                return false;
            if (this.PositionCondition == null && extension.PositionCondition != null)
                return false;
            return this.PositionCondition.Position == extension.PositionCondition.Position;
        }
    }
}
