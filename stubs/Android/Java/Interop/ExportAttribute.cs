// Stand-in for Java.Interop.ExportAttribute; the app imports the Java.Interop namespace, which needs a type to exist.
using System;

namespace Java.Interop
{
    /// <summary>
    /// Marks a method exported to Java under a name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        /// <summary>
        /// Java name of the method.
        /// </summary>
        public string Name { get; set; }
    }
}
