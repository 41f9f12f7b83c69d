// Stand-in for MvvmCross.Platforms.Android.Binding.BindingContext.MvxBindingContextOwnerExtensions (MvvmCross Android
// binding): BindingInflate.
using System;
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>
    /// Inflates a layout in a view's binding context.
    /// </summary>
    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout with bindings to the owner's data context; attached to the group when one is given.</summary>
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return owner.BindingInflate(resourceId, viewGroup, viewGroup != null);
        }

        /// <summary>Inflates the layout with bindings to the owner's data context.</summary>
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            if (!(owner.BindingContext is IMvxAndroidBindingContext context))
            {
                throw new InvalidOperationException($"{owner.GetType().Name} has no Android binding context");
            }
            return context.BindingInflate(resourceId, viewGroup, attachToRoot);
        }
    }
}
