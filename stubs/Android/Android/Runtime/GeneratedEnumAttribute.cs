// Stand-in for Android.Runtime.GeneratedEnumAttribute: marks a parameter bound from Java int constants.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Marks a value whose enum was generated from Java constants.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
