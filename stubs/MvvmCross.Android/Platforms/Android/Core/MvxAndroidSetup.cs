// Stand-in for MvvmCross.Platforms.Android.Core.MvxAndroidSetup (MvvmCross Android platform): the Android part of
// the start-up pipeline.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Views;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.Plugin.PictureChooser.Platforms.Android;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Adds to the setup: the looper's main-thread dispatcher; first chance: IMvxAndroidGlobals (this setup),
    /// IMvxAndroidCurrentTopActivity (registered on the application's lifecycle callbacks), the child view
    /// model cache and the picture chooser; the Android view presenter; last chance: the view lookup over
    /// AndroidViewAssemblies (activities and views with a presentation attribute first), the target
    /// bindings (FillTargetFactories), the converters of the app's assemblies with the plugins' Visibility,
    /// InvertedVisibility and NativeColor, and the layout view-type resolver (ViewNamespaceAbbreviations).
    /// </summary>
    public abstract class MvxAndroidSetup : MvxSetup, IMvxAndroidGlobals
    {
        private Context applicationContext;

        /// <inheritdoc />
        public Context ApplicationContext => applicationContext;

        /// <summary>Keeps the application's context; called before the setup starts.</summary>
        public virtual void PlatformInitialize(Context applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        /// <summary>
        /// Assemblies holding the views (layout classes, activities, fragments): Android's, these
        /// MvvmCross views' and the app's (the setup's).
        /// </summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { typeof(View).Assembly, typeof(MvxActivity).Assembly, GetType().Assembly }.Distinct();

        /// <summary>Assemblies whose converters bindings can name: the app's.</summary>
        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => new[] { GetType().Assembly };

        /// <summary>Prefixes layouts may put before a view class name, with the namespace each stands for.</summary>
        protected virtual IDictionary<string, string> ViewNamespaceAbbreviations => new Dictionary<string, string>
        {
            ["Mvx"] = "MvvmCross.Platforms.Android.Binding.Views",
        };

        /// <inheritdoc />
        protected override IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher(ILoggerFactory loggerFactory)
        {
            return new MvxAndroidMainThreadDispatcher(loggerFactory.CreateLogger(nameof(MvxAndroidMainThreadDispatcher)));
        }

        /// <inheritdoc />
        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IMvxAndroidGlobals>(this);
            var topActivity = new MvxApplicationCallbacksCurrentTopActivity();
            iocProvider.RegisterSingleton(topActivity);
            iocProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(topActivity);
            (MvxAndroidApplication.Instance ?? applicationContext as Application)?.RegisterActivityLifecycleCallbacks(topActivity);
            iocProvider.RegisterSingleton(new MvxChildViewModelCache());
            iocProvider.LazyConstructAndRegisterSingleton<IMvxPictureChooserTask, MvxPictureChooserTask>();
            base.InitializeFirstChance(iocProvider);
        }

        /// <summary>The presenter showing activities and fragments.</summary>
        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new MvxAndroidViewPresenter(AndroidViewAssemblies);
        }

        /// <inheritdoc />
        protected override void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
            var views = new MvxViewsContainer();
            views.Fill(AndroidViewAssemblies, type => typeof(Activity).IsAssignableFrom(type) || type.GetCustomAttributes<MvxBasePresentationAttribute>(true).Any());
            iocProvider.RegisterSingleton(views);
            var registry = new MvxTargetBindingFactoryRegistry();
            FillTargetFactories(registry);
            iocProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
            var converters = new MvxValueConverterRegistry();
            converters.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            converters.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
            converters.AddOrOverwrite("NativeColor", new MvxNativeColorValueConverter());
            converters.Fill(ValueConverterAssemblies);
            iocProvider.RegisterSingleton(converters);
            iocProvider.RegisterSingleton(new MvxViewTypeResolver(AndroidViewAssemblies, ViewNamespaceAbbreviations));
            base.InitializeLastChance(iocProvider);
        }

        /// <summary>Registers the target bindings of Android views (Text, Click, Visible, Checked, ...).</summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            MvxAndroidBindingBuilder.FillTargetFactories(registry);
        }
    }
}
