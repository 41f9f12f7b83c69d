// Stand-in for MvvmCross.Platforms.Android.Views.MvxAndroidApplication (MvvmCross Android platform).
using System;
using Android.App;
using Android.Runtime;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// The app's Application: the process-wide instance; registers the setup when made.
    /// </summary>
    public abstract class MvxAndroidApplication : Application
    {
        /// <summary>Made by the device when the process starts.</summary>
        protected MvxAndroidApplication()
        {
            Instance = this;
            RegisterSetup();
        }

        /// <summary>Made by the device when the process starts.</summary>
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Instance = this;
            RegisterSetup();
        }

        /// <summary>The application of the process.</summary>
        public static MvxAndroidApplication Instance { get; private set; }

        /// <summary>Names the setup class.</summary>
        protected virtual void RegisterSetup()
        {
        }
    }
}
