/*
 * Caches reflection lookups done once at type initialization: core types, parameter-type arrays,
 * the non-public Segmenter constructors, Segmenter fields named as strings, and Char
 * classification methods. Signatures builds on Types, and SegmenterConstructors resolves against
 * both. A renamed or retyped member on Segmenter leaves the matching handle null instead of
 * raising an error here.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Cyvidex.Text.Segmentation.Customization
{
    internal static class Types
    {
        internal static Type Segmenter = typeof(Segmenter);
        internal static Type Char = typeof(Char);
        internal static Type CharPointer = typeof(Char).MakePointerType();
        internal static Type Int32 = typeof(Int32);
        internal static Type Bool = typeof(Boolean);
        internal static Type FlowDirection = typeof(FlowDirection);
    }

    internal static class Signatures
    {
        internal static Type[] Empty = Type.EmptyTypes;
        internal static Type[] IsVoid = new Type[] { Types.CharPointer };
        internal static Type[] Char = new Type[] { Types.Char };

        /// <summary>
        /// The base full signature below is this one with a FlowDirection in front.
        /// </summary>
        internal static Type[] DerivedFullConstructor =
            new Type[] { Types.CharPointer, Types.Int32, Types.Int32 };

        internal static Type[] BaseEmptyConstructor =
            new Type[] { Types.FlowDirection };

        internal static Type[] BaseFullConstructor =
            new Type[] { Types.FlowDirection, Types.CharPointer, Types.Int32, Types.Int32 };
    }

    internal static class SegmenterConstructors
    {
        /// <summary>
        /// Resolves to the non-public instance constructor taking only a FlowDirection, or null if
        /// none matches.
        /// </summary>
        internal static ConstructorInfo Empty =
            Types.Segmenter.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Instance, null,
                Signatures.BaseEmptyConstructor, null);

        internal static ConstructorInfo Full =
            Types.Segmenter.GetConstructor(
                BindingFlags.NonPublic | BindingFlags.Instance, null,
                Signatures.BaseFullConstructor, null);
    }

    internal static class SegmenterFields
    {
        /// <summary>
        /// Fields are found by exact name and visibility; a mismatch in either gives null.
        /// </summary>
        internal static FieldInfo FlowDirection =
            Types.Segmenter.GetField("FlowDirection", BindingFlags.Instance | BindingFlags.Public);

        internal static FieldInfo length =
            Types.Segmenter.GetField("length", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static FieldInfo s =
            Types.Segmenter.GetField("s", BindingFlags.NonPublic | BindingFlags.Instance);
        internal static FieldInfo e =
            Types.Segmenter.GetField("e", BindingFlags.NonPublic | BindingFlags.Instance);

        internal static FieldInfo ss =
            Types.Segmenter.GetField("ss", BindingFlags.Public | BindingFlags.Instance);
        internal static FieldInfo se =
            Types.Segmenter.GetField("se", BindingFlags.Public | BindingFlags.Instance);

        internal static FieldInfo ip =
            Types.Segmenter.GetField("ip", BindingFlags.NonPublic | BindingFlags.Instance);

        internal static FieldInfo SentenceCount =
            Types.Segmenter.GetField("SentenceCount", BindingFlags.Public | BindingFlags.Instance);
    }

    public static class CharMethods
    {
        /// <summary>
        /// Must stay above the fields below: static initializers run in text order, so a later ct
        /// would still be null when they call GetMethod.
        /// </summary>
        private static Type ct = typeof(Char);
        /// <summary>
        /// Each lookup asks for the overload taking one char, not the (string, int) overload.
        /// </summary>
        public static MethodInfo IsLetter =
            ct.GetMethod("IsLetter", Signatures.Char);
        public static MethodInfo IsDigit =
            ct.GetMethod("IsDigit", Signatures.Char);
        public static MethodInfo IsLetterOrDigit =
            ct.GetMethod("IsLetterOrDigit", Signatures.Char);
    }
}
