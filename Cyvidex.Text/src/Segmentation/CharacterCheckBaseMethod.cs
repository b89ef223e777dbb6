/*
 * Wraps a one-parameter character test method, rejecting any other signature, and emits IL that
 * calls it on a character reached through a char* on the evaluation stack.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

using Cyvidex.Text.Segmentation.Customization;
namespace Cyvidex.Text.Segmentation
{
    public class CharacterCheckBaseMethod
    {
        public readonly MethodInfo Info;
        public readonly Type ParameterType;

        public CharacterCheckBaseMethod(MethodInfo baseMethod)
        {
            ParameterInfo[] parameters = baseMethod.GetParameters();

            // A wrong parameter count throws ArgumentException, while a wrong parameter type
            // throws NotSupportedException below.
            if (parameters.Length != 1)
                throw new ArgumentException(
                    "baseMethod should take a single parameter of char or char*.", "baseMethod");

            this.ParameterType = parameters[0].ParameterType;
            if (!TypeEquals(this.ParameterType, Customization.Types.Char) &&
                !TypeEquals(this.ParameterType, Customization.Types.CharPointer))
                throw new NotSupportedException(
                    "baseMethod should take a single parameter of char or char*.");

            this.Info = baseMethod;
        }

        internal void EmitCall(ILGenerator g)
        {
            // Expects a char* on the stack: for a char parameter it first loads the 16-bit value
            // at that address, while a char* method receives the pointer itself.
            if (!ParameterType.IsPointer)
                g.Emit(OpCodes.Ldind_U2);
            g.Emit(OpCodes.Call, Info);
        }

        internal static bool TypeEquals(Type x, Type y)
        {
            // Types are matched by their name strings, not by reference.
            return
                x.AssemblyQualifiedName == y.AssemblyQualifiedName &&
                x.FullName == y.FullName;
        }
    }
}
