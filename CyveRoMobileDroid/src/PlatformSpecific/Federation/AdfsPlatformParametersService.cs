/*
 * Returns the Android activity currently on top, resolved through the MvvmCross IoC provider on
 * each call.
 */
using CyveRo.Mobile.Core.Interfaces;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace CyveRo.Mobile.Droid.PlatformSpecific.Federation
{
    public class AdfsPlatformParametersService : IAdfsPlatformParametersService
    {
        public object GetParentActivityOrWindow() => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
    }
}
