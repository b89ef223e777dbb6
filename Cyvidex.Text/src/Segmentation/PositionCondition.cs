/*
 * Ties a relative position to a base character test, validated on construction to take exactly one
 * char or char*.
 */
using System.Reflection;

namespace Cyvidex.Text.Segmentation
{
    public class PositionCondition
    {
        public RelativePosition Position;
        public CharacterCheckBaseMethod BaseMethod;

        public PositionCondition(RelativePosition position, MethodInfo baseMethod)
        {
            this.Position = position;
            this.BaseMethod = new CharacterCheckBaseMethod(baseMethod);
        }
    }
}
