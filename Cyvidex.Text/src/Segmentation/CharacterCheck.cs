/*
 * Pairs a validated base character test with a list of extra character rules; construction throws
 * unless the method takes a single char or char*.
 */
using System.Reflection;
using System.Reflection.Emit;

using Cyvidex.Text.Segmentation.Customization;

namespace Cyvidex.Text.Segmentation
{
    public class CharacterCheck
    {
        public readonly CharacterCheckBaseMethod BaseMethod;
        public CharacterCheckExtensionList Extensions = new CharacterCheckExtensionList();

        public CharacterCheck(MethodInfo baseMethod)
        {
            this.BaseMethod = new CharacterCheckBaseMethod(baseMethod);
        }
    }
}
