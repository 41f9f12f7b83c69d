// Stand-in for MvvmCross.Binding.Bindings.IMvxUpdateableBinding (MvvmCross binding).
using System;

namespace MvvmCross.Binding.Bindings
{
    /// <summary>
    /// A binding whose data context follows its binding context's.
    /// </summary>
    public interface IMvxUpdateableBinding : IDisposable
    {
        /// <summary>The object the source path starts from.</summary>
        object DataContext { get; set; }
    }
}
