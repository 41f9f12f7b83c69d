// Stand-in for Android.App.Result: how a started activity ended.
namespace Android.App
{
    /// <summary>
    /// Result code of an activity.
    /// </summary>
    public enum Result
    {
        /// <summary>Succeeded.</summary>
        Ok = -1,

        /// <summary>Cancelled.</summary>
        Canceled = 0,

        /// <summary>First app-defined code.</summary>
        FirstUser = 1
    }
}
