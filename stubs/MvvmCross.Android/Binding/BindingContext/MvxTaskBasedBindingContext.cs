// Stand-in for MvvmCross.Binding.BindingContext.MvxTaskBasedBindingContext (MvvmCross binding). Only its construction
// and Dispose are used (the droid's LinkerPleaseInclude keeps them for the linker).
using System;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// A binding context that can be disposed: disposing ends its bindings.
    /// </summary>
    public class MvxTaskBasedBindingContext : MvxBindingContext, IDisposable
    {
        /// <summary>Ends every binding.</summary>
        public void Dispose()
        {
            ClearAllBindings();
        }
    }
}
