/*
 * Wraps any .NET value in a Java object so it can pass through Java-typed APIs, and unwraps it
 * again. ToJavaObject places the value in a JavaHolder. ToNetObject accepts only such holders,
 * casts the stored instance back and then disposes the holder, so the passed Java object must not
 * be used afterwards.
 */
using System;
using Android.Runtime;

namespace CyveRo.Mobile.Droid.Helpers
{
    public static class ObjectExtensions
    {
        public static Java.Lang.Object? ToJavaObject<TObject>(this TObject? value)
        {
            // A null reference maps to null, but value types are always wrapped, so default(int)
            // becomes a holder containing 0.
            if (Equals(value, default(TObject)) && !typeof(TObject).IsValueType)
            {
                return null;
            }

            return new JavaHolder(value);
        }

        public static TObject? ToNetObject<TObject>(this Java.Lang.Object? value)
        {
            if (value == null)
            {
                return default(TObject);
            }

            if (!(value is JavaHolder))
            {
                throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");
            }

            try
            {
                return (TObject)((JavaHolder)value).Instance;
            }
            finally
            {
                value.Dispose();
            }
        }
    }

    public class JavaHolder : Java.Lang.Object
    {
        public readonly object? Instance;

        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }
}
