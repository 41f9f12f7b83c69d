// Stand-in for Xamarin.Android's Java.Lang.Object: the base of every Java-side object. No Java VM here, so the
// handle is only kept.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base of the objects of the device's SDK.
    /// </summary>
    public class Object : IDisposable
    {
        /// <summary>
        /// Creates a new object.
        /// </summary>
        public Object()
        {
        }

        /// <summary>
        /// Creates the managed peer of an existing Java object.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        /// <summary>
        /// Handle of the Java peer (zero when created from managed code).
        /// </summary>
        public IntPtr Handle { get; private set; }

        /// <summary>
        /// True once the object was disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Releases the object.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases what the object holds; subclasses free their own resources here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Wraps a string in a Java string.
        /// </summary>
        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }
    }
}
