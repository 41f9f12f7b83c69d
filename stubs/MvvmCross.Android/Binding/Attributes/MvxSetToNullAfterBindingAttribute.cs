// Stand-in for MvvmCross.Binding.Attributes.MvxSetToNullAfterBindingAttribute (MvvmCross binding).
using System;

namespace MvvmCross.Binding.Attributes
{
    /// <summary>
    /// Marks a view property that its binding sets back to null when the binding is cleared, so the
    /// view lets go of the view model's collection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}
