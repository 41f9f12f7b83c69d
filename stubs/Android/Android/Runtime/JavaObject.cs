// Stand-in for Android.Runtime.JavaObject: a Java object that carries a managed value (e.g. adapter items).
namespace Android.Runtime
{
    /// <summary>
    /// Wraps a managed value for the places that take Java objects.
    /// </summary>
    public sealed class JavaObject : Java.Lang.Object
    {
        /// <summary>
        /// Wraps the value.
        /// </summary>
        public JavaObject(object instance)
        {
            Instance = instance;
        }

        /// <summary>
        /// The wrapped value.
        /// </summary>
        public object Instance { get; }

        /// <summary>
        /// Wraps a value unless it already is a Java object (a string becomes a Java string).
        /// </summary>
        public static Java.Lang.Object Wrap(object value)
        {
            if (value == null)
                return null;
            if (value is Java.Lang.Object javaObject)
                return javaObject;
            if (value is string text)
                return new Java.Lang.String(text);
            return new JavaObject(value);
        }

        /// <summary>
        /// Text of the wrapped value.
        /// </summary>
        public override string ToString()
        {
            return Instance?.ToString();
        }
    }
}
