// Stand-in for MvvmCross.Platforms.Android.Core.MvxAndroidSetup<TApplication> (MvvmCross Android platform).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// The setup of an app whose application class is TApplication; its converters count too.
    /// </summary>
    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup
        where TApplication : class, IMvxApplication, new()
    {
        /// <inheritdoc />
        protected override IEnumerable<Assembly> ValueConverterAssemblies => base.ValueConverterAssemblies.Concat(new[] { typeof(TApplication).Assembly }).Distinct();

        /// <inheritdoc />
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider)
        {
            return iocProvider.IoCConstruct<TApplication>();
        }
    }
}
