// Stand-in for MvvmCross.Binding.Bindings.Target.MvxTargetChangedEventArgs (MvvmCross binding).
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// The new value of a view property that the user changed.
    /// </summary>
    public class MvxTargetChangedEventArgs : EventArgs
    {
        /// <summary>Arguments carrying the value.</summary>
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        /// <summary>The view's new value.</summary>
        public object Value { get; }
    }
}
