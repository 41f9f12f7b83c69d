// Stand-in for Android.Runtime.PreserveAttribute: asks the linker to keep members (there is no linker here).
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Keeps the marked code from being linked away.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Keeps every member of the type.
        /// </summary>
        public bool AllMembers { get; set; }
    }
}
