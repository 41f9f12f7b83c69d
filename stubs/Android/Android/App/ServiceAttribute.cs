// Stand-in for Android.App.ServiceAttribute: declares a service.
using System;

namespace Android.App
{
    /// <summary>
    /// Declares a service of the app.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        /// <summary>Whether other apps may start it.</summary>
        public bool Exported { get; set; }
    }
}
