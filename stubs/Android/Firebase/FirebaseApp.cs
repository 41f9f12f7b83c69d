// Stand-in for Firebase.FirebaseApp: the app's Firebase set-up (no Firebase project is reached here).
using Android.Content;

namespace Firebase
{
    /// <summary>
    /// The Firebase app.
    /// </summary>
    public class FirebaseApp : Java.Lang.Object
    {
        private FirebaseApp(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The initialized app, or null.
        /// </summary>
        public static FirebaseApp Instance { get; private set; }

        /// <summary>
        /// Context it was initialized with.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Initializes Firebase for the app (once).
        /// </summary>
        public static FirebaseApp InitializeApp(Context context)
        {
            return Instance ?? (Instance = new FirebaseApp(context));
        }

        /// <summary>
        /// A new process of the app: Firebase is not initialized and crash reporting is unset.
        /// </summary>
        internal static void Reset()
        {
            Instance = null;
            Crashlytics.FirebaseCrashlytics.Reset();
        }
    }
}
