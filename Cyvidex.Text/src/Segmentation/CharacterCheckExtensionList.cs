using System.Collections.Generic;
using System.Reflection;

namespace Cyvidex.Text.Segmentation
{
    public class CharacterCheckExtensionList : List<CharacterCheckExtension>
    {
        /// <summary>
        /// Adds the characters as one extension, with a condition at the given position checked by
        /// the base method.
        /// </summary>
        public void Add(string characters, RelativePosition position, MethodInfo baseMethod)
        {
            Add(new CharacterCheckExtension(characters, new PositionCondition(position, baseMethod)));
        }
    }
}
