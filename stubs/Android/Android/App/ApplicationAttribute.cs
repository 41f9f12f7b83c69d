// Stand-in for Android.App.ApplicationAttribute: declares the app's Application class.
using System;

namespace Android.App
{
    /// <summary>
    /// Declares the application class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        /// <summary>Theme of the app.</summary>
        public string Theme { get; set; }

        /// <summary>Name of the app.</summary>
        public string Label { get; set; }
    }
}
