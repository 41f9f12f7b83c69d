// Stand-in for Android.App.Service: a component running without a screen.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// A background component.
    /// </summary>
    public abstract class Service : ContextWrapper
    {
        /// <summary>
        /// Creates the service.
        /// </summary>
        protected Service()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java service.
        /// </summary>
        protected Service(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Called when the service is created.
        /// </summary>
        public virtual void OnCreate()
        {
        }

        /// <summary>
        /// Called when the service is destroyed.
        /// </summary>
        public virtual void OnDestroy()
        {
        }
    }
}
