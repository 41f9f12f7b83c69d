/*
 * MvvmCross Android setup for the core App. The framework calls these overrides during startup to
 * build logging, the view presenter, custom binding targets and the platform service
 * registrations. Logging goes through Serilog to the Android log at Verbose level and is exposed
 * through Microsoft.Extensions.Logging. Custom bindings are registered after the built-in ones.
 * Platform services are registered in the first-chance stage, after Xamarin.Essentials is
 * initialised, so they are already in the IoC container when later setup stages and the core app
 * resolve them.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using DMA.Common.Helpers;
using CyveRo.Mobile.Core;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Sal.Federation;
using CyveRo.Mobile.Droid.PlatformSpecific;
using CyveRo.Mobile.Droid.PlatformSpecific.Federation;
using CyveRo.Mobile.Shared;
using DMA.Common;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.PictureChooser;
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;
using Serilog.Sinks.Xamarin;
using Serilog;
using Xamarin.Essentials;
using View = Android.Views.View;
using CyveRo.Mobile.Droid.CustomBindings;

namespace CyveRo.Mobile.Droid
{
    public class Setup
        : MvxAndroidSetup<Core.App>
    {
        /// <summary>
        /// Adds the "cc" prefix, so layout XML can name custom controls as cc.ControlName instead
        /// of the full namespace. The indexer assignment replaces any existing "cc" entry rather
        /// than failing.
        /// </summary>
        protected override IDictionary<string, string> ViewNamespaceAbbreviations
        {
            get
            {
                var namespaceCollection = base.ViewNamespaceAbbreviations;
                namespaceCollection["cc"] = "CyveRo.Mobile.Droid.CustomControls";
                return namespaceCollection;
            }
        }

 

        protected override ILoggerFactory CreateLogFactory()
        {
            // Sets the static Serilog Log.Logger. SerilogLoggerFactory and SerilogLoggerProvider,
            // created here without a logger argument, write through it, so it must be assigned
            // before either one logs. Verbose lets every level through to the Android log.
            Log.Logger = new LoggerConfiguration()
                                .MinimumLevel.Verbose()
                                .WriteTo.AndroidLog()
                                .CreateLogger();
            return new SerilogLoggerFactory();
        }

        protected override ILoggerProvider CreateLogProvider()
        {
            return new SerilogLoggerProvider();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // Builds the custom presenter from the assemblies that MvvmCross scans for Android
            // views.
            return new GmViewPresenter(AndroidViewAssemblies);
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // Built-in factories are registered first. Each custom factory then ties a binding
            // class to a target type and a property name used in layout bindings: "Font" on any
            // TextView creates a TextViewTypefaceBinding for that view.
            base.FillTargetFactories(registry);
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("TextColor", textView => new TextViewTextColorBinding(textView)));
            // Registered against View, so "Background" here, and "CellBorderColorCode" below,
            // apply to every view type, not only to TextView.
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Background", view => new ViewBackgroundBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<ImageButton>("Src", imageButton => new ImageButtonSrcBinding(imageButton)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("IsEditable", textView => new TextViewEditableBinding(textView)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("Font", textView => new TextViewTypefaceBinding(textView)));
            registry.RegisterFactory(new MvxCustomBindingFactory<LinearLayout>("ListToTree", linearLayout => new ListToTreeBinding(linearLayout)));
            registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("HyperlinkText", textView => new TextviewHyperlinkBinding(textView)));
            registry.RegisterFactory(new MvxCustomBindingFactory<View>("CellBorderColorCode", textView => new CellBorderColorCodeBinding(textView)));
        }

        protected override void InitializeFirstChance(IMvxIoCProvider ioCProvider)
        {
            // The base first-chance work runs before anything here.
            base.InitializeFirstChance(ioCProvider);

            // Essentials
            Platform.Init(MvvmCross.Platforms.Android.Views.MvxAndroidApplication.Instance);

            // Registration follows Platform.Init, so the Essentials setup is finished before any
            // of these services can be resolved.
            RegisterDependencies(MvvmCross.Mvx.IoCProvider);
        }

        /// <summary>
        /// RegisterType entries create a new instance on each resolve.
        /// LazyConstructAndRegisterSingleton entries are built on the first resolve, and that one
        /// instance is shared afterwards, so those classes must work as app-wide shared objects.
        /// </summary>
        private void RegisterDependencies(IMvxIoCProvider ioCProvider)
        {
            ioCProvider.RegisterType<ICrashlyticsService, CrashlyticsService>();
            ioCProvider.RegisterType<IMessageDialog, MessageDialog>();
            ioCProvider.RegisterType<ILoadAndSaveFile, LoadAndSaveFile>();
            ioCProvider.RegisterType<IErrorService, ErrorService>();
            ioCProvider.RegisterType<IDeviceInfo, PlatformSpecific.DeviceInfo>();
            ioCProvider.RegisterType<IGMSqliteFactory, GMSqliteFactory>();
            ioCProvider.RegisterType<IResourcesLoader, ResourceLoader>();
            ioCProvider.RegisterType<IViewFileService, ViewFileService>();
            ioCProvider.RegisterType<IGMTimerFactory, GmTimerFactory>();
            ioCProvider.RegisterType<IPlatformService, PlatformService>();
            ioCProvider.LazyConstructAndRegisterSingleton<IBackOfficeReachability, BackOfficeReachability>();
            ioCProvider.LazyConstructAndRegisterSingleton<IAppGMPath, AppGmPath>();
            ioCProvider.LazyConstructAndRegisterSingleton<IProgressView, ProgressView>();
            ioCProvider.LazyConstructAndRegisterSingleton<ISignatureService, SignatureService>();
            ioCProvider.LazyConstructAndRegisterSingleton<IFlashQRCodeService, FlashQRCodeService>();
            ioCProvider.LazyConstructAndRegisterSingleton<IHttpMessageHandlerFactory, HttpMessageHandlerFactory>();
            ioCProvider.LazyConstructAndRegisterSingleton<IDeepLinkingService, DeepLinkingService>();
            ioCProvider.LazyConstructAndRegisterSingleton<IOidcBrowserFactory, OidcBrowserFactory>();
            ioCProvider.LazyConstructAndRegisterSingleton<IAdfsPlatformParametersService, AdfsPlatformParametersService>();
        }
    }

}
