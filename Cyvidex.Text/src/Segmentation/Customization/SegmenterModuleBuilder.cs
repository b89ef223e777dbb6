/*
 * Creates one run-and-save dynamic assembly with a single module in the current AppDomain, hands
 * out SegmenterBuilders that define their types in that module, and writes the assembly to disk on
 * Save. Every segmenter type defined through one instance ends up in the same file.
 */
namespace Cyvidex.Text.Segmentation.Customization
{
    using System;
    using System.Reflection;
    using System.Reflection.Emit;
    using System.Threading;

    /// <summary>
    /// Module Builder for <b>derived</b> (custom) <see cref="Segmenter"/>s.
    /// </summary>
    public class SegmenterModuleBuilder
    {
        AppDomain appDomain;
        AssemblyBuilder assembly;
        ModuleBuilder module;
        string moduleFileName;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Cyvidex.Text.Segmentation.Customization.SegmenterModuleBuilder"/> class.
        /// </summary>
        public SegmenterModuleBuilder(string moduleName)
            : this(moduleName, moduleName)
        {
        }
        
        public SegmenterModuleBuilder(string moduleName, string assemblyName)
        {
            appDomain = Thread.GetDomain();

            assembly = appDomain.DefineDynamicAssembly(
                new AssemblyName(assemblyName),
                AssemblyBuilderAccess.RunAndSave);

            // default also to .dll extension.
            this.moduleFileName = moduleName.EndsWith(@".dll", 
                StringComparison.InvariantCultureIgnoreCase)
                    ? moduleName
                    : moduleName + @".dll";

            // The module is created with a file name, which is what lets Save persist it.
            this.module = assembly.DefineDynamicModule(moduleName,
                this.moduleFileName);
        }

        public SegmenterBuilder DefineSegmenter()
        {
            return new SegmenterBuilder(this.module);
        }

        public SegmenterBuilder DefineSegmenter(string name)
        {
            return new SegmenterBuilder(this.module, name);
        }

        public void Save()
        {
            Save(this.moduleFileName);
        }

        /// <summary>
        /// Saves the customized segmenter module built in this instance.
        /// </summary>
        public void Save(string fileName)
        {
            // The version information resource is attached to the assembly just before it is
            // written.
            assembly.DefineVersionInfoResource(@"Cyvidex Text", @"pre-alpha", @"Cyvidex Solutions", @"Copyright Jane Doe 2006-2007", null);
            assembly.Save(fileName);
        }
    }
}
