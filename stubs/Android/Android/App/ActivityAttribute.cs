// Stand-in for Android.App.ActivityAttribute: declares an activity (what the manifest would say about it).
using System;
using Android.Content.PM;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Declares an activity of the app.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        /// <summary>Title of the activity.</summary>
        public string Label { get; set; }

        /// <summary>True for the activity the launcher starts.</summary>
        public bool MainLauncher { get; set; }

        /// <summary>True when the activity leaves the back stack once another covers it.</summary>
        public bool NoHistory { get; set; }

        /// <summary>Theme of the activity.</summary>
        public string Theme { get; set; }

        /// <summary>How it is started when an instance exists.</summary>
        public LaunchMode LaunchMode { get; set; }

        /// <summary>True when relaunching clears the task above the root.</summary>
        public bool ClearTaskOnLaunch { get; set; }

        /// <summary>Orientation it asks for.</summary>
        public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;

        /// <summary>Keyboard mode of its window.</summary>
        public SoftInput WindowSoftInputMode { get; set; }

        /// <summary>Configuration changes it handles itself.</summary>
        public ConfigChanges ConfigurationChanges { get; set; }
    }
}
