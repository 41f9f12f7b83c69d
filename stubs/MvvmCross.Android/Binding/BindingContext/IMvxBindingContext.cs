// Stand-in for MvvmCross.Binding.BindingContext.IMvxBindingContext (MvvmCross binding).
using System;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    /// <summary>
    /// The data context of a view and the bindings that read from it: a new data context reaches every
    /// binding.
    /// </summary>
    public interface IMvxBindingContext
    {
        /// <summary>The object the bindings' source paths start from (the view model).</summary>
        object DataContext { get; set; }

        /// <summary>Raised after the data context changed.</summary>
        event EventHandler DataContextChanged;

        /// <summary>Keeps the binding of the target; it gets the data context from now on.</summary>
        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        /// <summary>Ends every binding.</summary>
        void ClearAllBindings();
    }
}
