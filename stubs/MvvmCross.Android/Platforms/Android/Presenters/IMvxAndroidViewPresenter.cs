// Stand-in for MvvmCross.Platforms.Android.Presenters.IMvxAndroidViewPresenter (MvvmCross Android platform).
using MvvmCross.Presenters;

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// The presenter showing activities and fragments.
    /// </summary>
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }
}
