// Stand-in for Android.Content.PM.LaunchMode.
namespace Android.Content.PM
{
    /// <summary>
    /// How an activity is started when an instance already exists.
    /// </summary>
    public enum LaunchMode
    {
        /// <summary>A new instance each time.</summary>
        Multiple = 0,

        /// <summary>No new instance when it is already on top.</summary>
        SingleTop = 1,

        /// <summary>One instance; starting it again finishes what is above it.</summary>
        SingleTask = 2,

        /// <summary>One instance alone in its task.</summary>
        SingleInstance = 3
    }
}
