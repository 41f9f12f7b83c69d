// Stand-in for MvvmCross.Platforms.Android.Binding.MvxAndroidBindingBuilder (MvvmCross Android binding): the target
// bindings of Android views.
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>
    /// Registers Text (TextView, two-way), Click and LongClick (View, command), Visible, Hidden and Visibility
    /// (View), Checked (CompoundButton, two-way), SelectedItem (MvxSpinner, two-way), DrawableName (ImageView), and the
    /// Color plugin's BackgroundColor (View). Other names bind the
    /// view's property or event of that name.
    /// </summary>
    public static class MvxAndroidBindingBuilder
    {
        /// <summary>Adds the Android target bindings to the registry.</summary>
        public static void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("Text", view => new MvxTextViewTextTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("LongClick", view => new MvxViewClickBinding(view, true)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Visible", view => new MvxViewVisibilityBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Visibility", view => new MvxViewVisibilityBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Hidden", view => new MvxViewVisibilityBinding(view, true)));
            registry.RegisterFactory(new MvxCustomBindingFactory<CompoundButton>("Checked", view => new MvxCompoundButtonCheckedTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<MvxSpinner>("SelectedItem", view => new MvxSpinnerSelectedItemBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("DrawableName", view => new MvxImageViewDrawableNameTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColor", view => new MvxViewBackgroundColorBinding(view)));
        }
    }
}
