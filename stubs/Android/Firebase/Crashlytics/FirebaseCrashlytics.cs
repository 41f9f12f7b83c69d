// Stand-in for Firebase.Crashlytics.FirebaseCrashlytics: crash reporting settings (reports go nowhere here).
namespace Firebase.Crashlytics
{
    /// <summary>
    /// Crash reporting.
    /// </summary>
    public class FirebaseCrashlytics : Java.Lang.Object
    {
        private FirebaseCrashlytics()
        {
        }

        /// <summary>
        /// The crash reporter.
        /// </summary>
        public static FirebaseCrashlytics Instance { get; private set; } = new FirebaseCrashlytics();

        /// <summary>
        /// Whether crash reports are collected.
        /// </summary>
        public bool CollectionEnabled { get; private set; }

        /// <summary>
        /// User the reports are tagged with.
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Turns collection on or off.
        /// </summary>
        public virtual void SetCrashlyticsCollectionEnabled(bool enabled)
        {
            CollectionEnabled = enabled;
        }

        /// <summary>
        /// Tags the reports with the user.
        /// </summary>
        public virtual void SetUserId(string identifier)
        {
            UserId = identifier;
        }

        internal static void Reset()
        {
            Instance = new FirebaseCrashlytics();
        }
    }
}
