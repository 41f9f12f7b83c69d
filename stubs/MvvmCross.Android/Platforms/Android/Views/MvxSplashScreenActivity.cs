// Stand-in for MvvmCross.Platforms.Android.Views.MvxSplashScreenActivity (MvvmCross Android platform).
using System.Threading.Tasks;
using Android.OS;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// The launcher screen: starts the setup, shows its layout, and once the setup is complete while it is
    /// resumed runs the app start (IMvxAppStart), or finishes when the app has already started.
    /// </summary>
    public abstract class MvxSplashScreenActivity : MvxActivity, IMvxSetupMonitor
    {
        /// <summary>No layout.</summary>
        protected const int NoContent = 0;

        private readonly int resourceId;
        private Bundle bundle;
        private bool isResumed;

        /// <summary>A splash screen showing the layout (none for NoContent).</summary>
        protected MvxSplashScreenActivity(int resourceId = NoContent)
        {
            this.resourceId = resourceId;
        }

        /// <inheritdoc />
        protected override void OnCreate(Bundle bundle)
        {
            this.bundle = bundle;
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).InitializeAndMonitor(this);
            base.OnCreate(bundle);
            if (resourceId != NoContent)
            {
                SetContentView(LayoutInflater.Inflate(resourceId, null));
            }
        }

        /// <inheritdoc />
        protected override void OnResume()
        {
            base.OnResume();
            isResumed = true;
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).InitializeAndMonitor(this);
        }

        /// <inheritdoc />
        protected override void OnPause()
        {
            isResumed = false;
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).CancelMonitor(this);
            base.OnPause();
        }

        /// <summary>The setup is complete: runs the app start when resumed.</summary>
        public virtual async Task InitializationComplete()
        {
            if (!isResumed)
            {
                return;
            }
            await RunAppStartAsync(bundle);
        }

        /// <summary>Starts the app unless it has started, in which case this screen finishes.</summary>
        protected virtual async Task RunAppStartAsync(Bundle bundle)
        {
            if (Mvx.IoCProvider.TryResolve(out IMvxAppStart startup))
            {
                if (!startup.IsStarted)
                {
                    await startup.StartAsync(GetAppStartHint(bundle));
                }
                else
                {
                    Finish();
                }
            }
        }

        /// <summary>The hint handed to the app start.</summary>
        protected virtual object GetAppStartHint(object hint = null)
        {
            return hint;
        }
    }
}
