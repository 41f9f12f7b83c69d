// Stand-in for MvvmCross.Platforms.Android.Views.Base.MvxEventSourceActivity (MvvmCross Android platform).
using System;
using Android.Runtime;
using AndroidX.AppCompat.App;

namespace MvvmCross.Platforms.Android.Views.Base
{
    /// <summary>
    /// An activity telling listeners when it resumed.
    /// </summary>
    public abstract class MvxEventSourceActivity : AppCompatActivity
    {
        /// <summary>A new activity.</summary>
        protected MvxEventSourceActivity()
        {
        }

        /// <summary>The managed peer of a Java activity.</summary>
        protected MvxEventSourceActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Raised after each OnResume.</summary>
        public event EventHandler ResumeCalled;

        /// <inheritdoc />
        protected override void OnResume()
        {
            base.OnResume();
            ResumeCalled?.Invoke(this, EventArgs.Empty);
        }
    }
}
