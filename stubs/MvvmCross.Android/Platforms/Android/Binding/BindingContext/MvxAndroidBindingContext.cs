// Stand-in for MvvmCross.Platforms.Android.Binding.BindingContext.MvxAndroidBindingContext (MvvmCross Android binding).
using System;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>
    /// Inflates layouts with the owner's inflater, through a factory that resolves MvvmCross view names and
    /// binds each view's MvxBind attribute in this context. While a layout is inflated this context is the
    /// current one, so adapters built by its views bind their rows in it.
    /// </summary>
    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context context;
        private readonly Func<LayoutInflater> layoutInflater;

        /// <summary>A context inflating with the inflater the function gives (the context's own when null).</summary>
        public MvxAndroidBindingContext(Context context, Func<LayoutInflater> layoutInflater, object source = null) : base(source)
        {
            this.context = context;
            this.layoutInflater = layoutInflater;
        }

        /// <summary>The Android context views are made in.</summary>
        public Context Context => context;

        /// <summary>The inflater the owner gives (its context's when none).</summary>
        public LayoutInflater LayoutInflater => layoutInflater?.Invoke() ?? LayoutInflater.FromContext(context);

        /// <inheritdoc />
        public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflater.CloneInContext(LayoutInflater.Context);
            inflater.Factory = new MvxBindingLayoutInflaterFactory(this, inflater);
            using (MvxAndroidBindingContextHelpers.Push(this))
            {
                return inflater.Inflate(resourceId, viewGroup, attachToRoot);
            }
        }
    }
}
