// Stand-in for MvvmCross' binding layout inflater factory (MvvmCross.Platforms.Android.Binding.Binders): makes each
// view of a layout and binds its MvxBind attribute.
using System;
using System.Reflection;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    /// <summary>
    /// Resolves the element name (namespace abbreviations, MvvmCross and app view classes) or leaves it to the
    /// inflater, makes the view, then binds it with the element's MvxBind text in the binding context.
    /// </summary>
    public class MvxBindingLayoutInflaterFactory : Java.Lang.Object, LayoutInflater.IFactory
    {
        private readonly IMvxBindingContext bindingContext;
        private readonly LayoutInflater inflater;

        /// <summary>A factory binding in the context, making plain Android views with the inflater.</summary>
        public MvxBindingLayoutInflaterFactory(IMvxBindingContext bindingContext, LayoutInflater inflater)
        {
            this.bindingContext = bindingContext;
            this.inflater = inflater;
        }

        /// <inheritdoc />
        public View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            MvxViewTypeResolver resolver = null;
            Mvx.IoCProvider?.TryResolve(out resolver);
            var type = resolver?.Resolve(name);
            var view = type != null ? Create(type, context, attrs) : inflater.CreateView(name, attrs);
            var bindingText = MvxAttributeHelpers.ReadBindingText(attrs);
            if (view != null && !string.IsNullOrWhiteSpace(bindingText))
            {
                bindingContext.Bind(view, bindingText);
            }
            return view;
        }

        private static View Create(Type type, Context context, IAttributeSet attrs)
        {
            try
            {
                var withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttributes != null)
                {
                    return (View)withAttributes.Invoke(new object[] { context, attrs });
                }
                var plain = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InvalidOperationException($"{type.FullName} has no (Context, IAttributeSet) constructor");
                return (View)plain.Invoke(new object[] { context });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
