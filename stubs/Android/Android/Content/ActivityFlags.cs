// Stand-in for Android.Content.ActivityFlags: intent flags.
using System;

namespace Android.Content
{
    /// <summary>
    /// Flags of an intent: how to launch the activity and what it may access.
    /// </summary>
    [Flags]
    public enum ActivityFlags
    {
        /// <summary>The receiver may read the intent's URI.</summary>
        GrantReadUriPermission = 0x1,

        /// <summary>The receiver may write the intent's URI.</summary>
        GrantWriteUriPermission = 0x2,

        /// <summary>Clear the task before starting the activity (with NewTask).</summary>
        ClearTask = 0x8000,

        /// <summary>Bring an existing instance to the front.</summary>
        ReorderToFront = 0x20000,

        /// <summary>Open as a new document.</summary>
        NewDocument = 0x80000,

        /// <summary>Finish the activities above an existing instance.</summary>
        ClearTop = 0x4000000,

        /// <summary>Start in a new task.</summary>
        NewTask = 0x10000000,

        /// <summary>Do not start the activity again when it is already on top.</summary>
        SingleTop = 0x20000000,

        /// <summary>Keep the activity out of the back stack.</summary>
        NoHistory = 0x40000000
    }
}
