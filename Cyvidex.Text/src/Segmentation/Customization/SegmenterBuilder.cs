/*
 * Defines, in a dynamic module, a public sealed type deriving from Segmenter and declares its two
 * constructors, the MoveNext and Dispose overrides and the InitialIndex property getter up front.
 * Compile hands this builder to a SegmenterCompiler, which emits bodies into the exposed builders
 * from a SegmenterLogic tree; CreateType then bakes the type. The order is construct, Compile,
 * CreateType: a type whose declared methods still lack bodies cannot be baked, and that failure
 * reaches callers as SegmenterNotCompiledException.
 */
namespace Cyvidex.Text.Segmentation.Customization
{
    using System;
    using System.Reflection;
    using System.Reflection.Emit;
    
    using Cyvidex.Text.Segmentation.Logic;

    /// <summary>
    /// Builds a <see cref="TypeBuilder"/> for a <b>derived</b> (custom) 
    /// <see cref="Segmenter"/>.
    /// </summary>
    public class SegmenterBuilder
    {
        /// <summary>
        /// The builders are kept in fields so the compiler can emit into them; _isVoid starts null
        /// and is set only through the internal IsVoidMethod property.
        /// </summary>
        private TypeBuilder _type;
        private ConstructorBuilder _emptyConstructor;
        private ConstructorBuilder _fullConstructor;
        private MethodBuilder _moveNext;
        private MethodBuilder _isVoid;
        private MethodBuilder _dispose;
        private PropertyBuilder _initialIndex;
        private MethodBuilder _get_initialIndex;

        public SegmenterBuilder(ModuleBuilder module)
            : this(module, GetRandomName())
        {
        }

        public SegmenterBuilder(ModuleBuilder module, string typeName)
        {
            this._type = module.DefineType(typeName,
                TypeAttributes.Public | TypeAttributes.Sealed,
                Types.Segmenter);

            // constructors
            this._emptyConstructor = _type.DefineConstructor(
                MethodAttributes.FamANDAssem | MethodAttributes.Family
                    | MethodAttributes.HideBySig | MethodAttributes.SpecialName
                    | MethodAttributes.RTSpecialName,
                CallingConventions.HasThis,
                Signatures.Empty);

            this._fullConstructor = _type.DefineConstructor(
                MethodAttributes.FamANDAssem | MethodAttributes.Family
                    | MethodAttributes.HideBySig | MethodAttributes.SpecialName
                    | MethodAttributes.RTSpecialName,
                CallingConventions.HasThis,
                Signatures.DerivedFullConstructor);

            
            // Final plus Virtual with the base's name and signature makes this override the
            // abstract Segmenter.MoveNext, and blocks any further override.
            this._moveNext = _type.DefineMethod(@"MoveNext",
                MethodAttributes.FamANDAssem | MethodAttributes.Family
                    | MethodAttributes.Final | MethodAttributes.Virtual
                    | MethodAttributes.HideBySig,
                Types.Bool,
                Signatures.Empty);

            this._dispose = _type.DefineMethod(@"Dispose",
                MethodAttributes.FamANDAssem | MethodAttributes.Family
                    | MethodAttributes.Final | MethodAttributes.Virtual
                    | MethodAttributes.HideBySig);

            // Family alone means protected, which matches the protected abstract InitialIndex in
            // Segmenter that this getter overrides.
            this._get_initialIndex = _type.DefineMethod(@"get_InitialIndex",
                MethodAttributes.Family | MethodAttributes.Final 
                    | MethodAttributes.Virtual | MethodAttributes.HideBySig,
                Types.Int32, Signatures.Empty);

            // The property only adds metadata; the override itself happens through the
            // get_InitialIndex getter.
            this._initialIndex = _type.DefineProperty(@"InitialIndex",
                PropertyAttributes.HasDefault, Types.Int32, Signatures.Empty);

            this._initialIndex.SetGetMethod(_get_initialIndex);
        }

        /// <summary>
        /// A new GUID string gives each unnamed type a distinct name within the shared module.
        /// </summary>
        static string GetRandomName()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Compiles the specified logic into the segmenter type.
        /// </summary>
        public SegmenterBuilder Compile(SegmenterLogic logic)
        {
            SegmenterCompiler compiler = new SegmenterCompiler(this);
            compiler.Compile(logic);

            return this;
        }

        public Type CreateType()
        {
            try
            {
                // TypeBuilder.CreateType raises these two exception types for a type that is
                // incomplete or cannot be created, and both are wrapped so callers see a single
                // exception type.
                return _type.CreateType();
            }
            catch (InvalidOperationException ioex)
            {
                throw new SegmenterNotCompiledException(string.Empty, ioex);
            }
            catch (NotSupportedException nsex)
            {
                throw new SegmenterNotCompiledException(string.Empty, nsex);
            }
        }

        public TypeBuilder Type
        {
            get { return _type; }
        }

        public ConstructorBuilder EmptyConstructor
        {
            get { return _emptyConstructor; }
        }

        public ConstructorBuilder FullConstructor
        {
            get { return _fullConstructor; }
        }

        public MethodBuilder MoveNextMethod
        {
            get { return _moveNext; }
        }

        internal MethodBuilder IsVoidMethod
        {
            get { return _isVoid; }
            set { _isVoid = value; }
        }

        public MethodBuilder DisposeMethod
        {
            get { return _dispose; }
        }

        public MethodBuilder InitialIndexGetMethod
        {
            get { return _get_initialIndex; }
        }
    }
}
