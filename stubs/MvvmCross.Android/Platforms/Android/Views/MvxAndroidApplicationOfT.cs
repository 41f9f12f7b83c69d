// Stand-in for MvvmCross.Platforms.Android.Views.MvxAndroidApplication<TMvxAndroidSetup, TApplication> (MvvmCross
// Android platform).
using System;
using Android.Runtime;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// An Application whose setup is TMvxAndroidSetup.
    /// </summary>
    public abstract class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : MvxAndroidApplication
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        /// <summary>Made by the device when the process starts.</summary>
        protected MvxAndroidApplication()
        {
        }

        /// <summary>Made by the device when the process starts.</summary>
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <inheritdoc />
        protected override void RegisterSetup()
        {
            MvxAndroidSetupSingleton.RegisterSetupType<TMvxAndroidSetup>();
        }
    }
}
