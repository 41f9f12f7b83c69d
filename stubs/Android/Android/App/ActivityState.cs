// Part of the stand-in device: where an activity is in its lifecycle (Android keeps this internally).
namespace Android.App
{
    /// <summary>
    /// Lifecycle state of an activity.
    /// </summary>
    public enum ActivityState
    {
        /// <summary>Constructed, not created yet.</summary>
        Initialized = 0,

        /// <summary>OnCreate ran.</summary>
        Created = 1,

        /// <summary>Visible.</summary>
        Started = 2,

        /// <summary>In front, taking input.</summary>
        Resumed = 3,

        /// <summary>Visible, not taking input.</summary>
        Paused = 4,

        /// <summary>Not visible.</summary>
        Stopped = 5,

        /// <summary>Gone.</summary>
        Destroyed = 6
    }
}
