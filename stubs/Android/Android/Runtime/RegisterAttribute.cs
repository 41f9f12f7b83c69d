// Stand-in for Android.Runtime.RegisterAttribute: the Java name of a managed type.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Gives the Java name under which a type is known (used when layouts or code name it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        /// <summary>
        /// Registers the type under the Java name.
        /// </summary>
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The Java name.
        /// </summary>
        public string Name { get; }
    }
}
