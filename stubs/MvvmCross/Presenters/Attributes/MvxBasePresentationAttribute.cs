// Stand-in for MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute (MvvmCross core).
using System;

namespace MvvmCross.Presenters.Attributes
{
    /// <summary>
    /// Base of the platforms' presentation attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract class MvxBasePresentationAttribute : Attribute, IMvxPresentationAttribute
    {
        /// <inheritdoc />
        public Type ViewModelType { get; set; }
    }
}
