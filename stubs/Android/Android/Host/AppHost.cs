// Part of the stand-in device: what Android's system does for the app. It starts the app (the [Application] class,
// then the MainLauncher activity), starts activities from intents (explicit, or implicit through the
// [IntentFilter]s of the app's activities and the other installed apps), keeps the back stack and drives each
// activity's lifecycle, answers permission requests, keeps the shown dialogs, and opens the options menu. The
// thread that calls Launch becomes the app's UI thread (Looper.MainLooper): it must then run the looper's messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Host
{
    /// <summary>
    /// The device's system side: app start, activities, dialogs, permissions, menus.
    /// </summary>
    public static class AppHost
    {
        private static readonly List<Activity> stack = new List<Activity>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();
        private static readonly List<ExternalLaunch> external = new List<ExternalLaunch>();
        private static readonly Dictionary<string, Permission> permissions = new Dictionary<string, Permission>();
        private static readonly InputMethodManager inputMethodManager = new InputMethodManager();
        private static readonly TelephonyManager telephonyManager = new TelephonyManager();
        private static string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "appdata");
        private static Context deviceContext;
        private static Assembly appAssembly;

        /// <summary>
        /// Folder of the app's data (files and settings); set before Launch.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                return dataFolder;
            }
            set
            {
                dataFolder = value;
                Plugin.Settings.CrossSettings.DataFolder = value;
            }
        }

        /// <summary>
        /// Package name of the app (by default its application class's namespace in lower case).
        /// </summary>
        public static string PackageName { get; set; }

        /// <summary>
        /// Version name of the installed app.
        /// </summary>
        public static string VersionName { get; set; } = "1.0";

        /// <summary>
        /// Package of the store the app was installed from, or null (installed otherwise).
        /// </summary>
        public static string InstallerPackageName { get; set; }

        /// <summary>
        /// The other apps on the device; by default a web browser and a file viewer (for files another app hands
        /// it).
        /// </summary>
        public static List<InstalledApp> InstalledApps { get; } = new List<InstalledApp>
        {
            new InstalledApp("com.android.chrome", Intent.ActionView, "http", null),
            new InstalledApp("com.android.chrome", Intent.ActionView, "https", null),
            new InstalledApp("com.android.documentsui", Intent.ActionView, "content", null),
        };

        /// <summary>
        /// What the user answers to permission requests (granted unless a test sets otherwise).
        /// </summary>
        public static Permission PermissionRequestAnswer { get; set; } = Permission.Granted;

        /// <summary>
        /// The running app's Application object, or null before Launch.
        /// </summary>
        public static Application Application { get; private set; }

        /// <summary>
        /// The activity the launcher starts.
        /// </summary>
        public static Type LauncherActivity { get; private set; }

        /// <summary>
        /// The device's system context.
        /// </summary>
        public static Context DeviceContext
        {
            get
            {
                return deviceContext ?? (deviceContext = new DeviceContext());
            }
        }

        /// <summary>
        /// The app's resources.
        /// </summary>
        public static Resources Resources { get; } = new Resources();

        /// <summary>
        /// The activities of the back stack, bottom first.
        /// </summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                return stack.ToArray();
            }
        }

        /// <summary>
        /// The activity in front, or null.
        /// </summary>
        public static Activity TopActivity
        {
            get
            {
                return stack.LastOrDefault();
            }
        }

        /// <summary>
        /// The dialogs shown, oldest first.
        /// </summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                lock (dialogs)
                {
                    return dialogs.ToArray();
                }
            }
        }

        /// <summary>
        /// Intents handed to other apps (browser, viewer, ...), oldest first.
        /// </summary>
        public static IReadOnlyList<Intent> ExternalIntents
        {
            get
            {
                return external.Select(e => e.Intent).ToArray();
            }
        }

        /// <summary>
        /// True while another app (or the home screen) is in front of the app.
        /// </summary>
        public static bool InBackground { get; private set; }

        /// <summary>
        /// The keyboard.
        /// </summary>
        public static InputMethodManager InputMethodManager
        {
            get
            {
                return inputMethodManager;
            }
        }

        /// <summary>
        /// Starts the app as the launcher does, on the calling thread, which becomes the UI thread: creates the
        /// [Application] class of the assembly, runs its OnCreate, then starts the MainLauncher activity.
        /// </summary>
        public static Application Launch(Assembly assembly)
        {
            Looper.PrepareMainLooper();
            stack.Clear();
            external.Clear();
            lock (dialogs)
                dialogs.Clear();
            Firebase.FirebaseApp.Reset();
            appAssembly = assembly;
            Type[] types = assembly.GetTypes();
            Type applicationType = types.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ?? typeof(Application);
            LauncherActivity = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("The app has no MainLauncher activity.");
            PackageName = PackageName ?? applicationType.Namespace?.ToLowerInvariant();
            Application = (Application)Create(applicationType);
            Application.Attach(DeviceContext);
            Application.OnCreate();
            Launch(Application, new PackageManager().GetLaunchIntentForPackage(PackageName), -1);
            return Application;
        }

        /// <summary>
        /// Runs the action on the UI thread: at once when called on it, else posted to it.
        /// </summary>
        public static void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        /// <summary>
        /// The app's activity class that handles the intent, or null.
        /// </summary>
        public static Type ResolveActivityType(Intent intent)
        {
            return intent.ComponentType ?? ResolveActivityTypes(intent).FirstOrDefault();
        }

        /// <summary>
        /// Every activity class of the app whose intent filter takes the intent (Android asks the user to choose
        /// when there are several).
        /// </summary>
        public static IReadOnlyList<Type> ResolveActivityTypes(Intent intent)
        {
            List<Type> found = new List<Type>();
            if (appAssembly == null || intent.Action == null)
                return found;
            foreach (Type type in appAssembly.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract))
            {
                foreach (IntentFilterAttribute filter in type.GetCustomAttributes<IntentFilterAttribute>())
                {
                    if (!filter.Actions.Contains(intent.Action))
                        continue;
                    if (filter.DataScheme != null && !string.Equals(filter.DataScheme, intent.Data?.Scheme, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (filter.DataHost != null && !string.Equals(filter.DataHost, intent.Data?.Authority, StringComparison.OrdinalIgnoreCase))
                        continue;
                    found.Add(type);
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Presses the back key: cancels the top cancelable dialog, else tells the top activity.
        /// </summary>
        public static void PressBack()
        {
            Dialog dialog = Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.IsCancelable)
                    dialog.Cancel();
                return;
            }
            TopActivity?.OnBackPressed();
        }

        /// <summary>
        /// Presses the home key: the app goes to the background (its top activity pauses and stops).
        /// </summary>
        public static void PressHome()
        {
            ToBackground();
        }

        /// <summary>
        /// Comes back to the app from another app or the home screen. When the last intent handed to another
        /// app was started for a result, that result goes to the activity that asked for it.
        /// </summary>
        public static void ReturnToApp(Result resultCode = Result.Canceled, Intent data = null)
        {
            ExternalLaunch launch = external.LastOrDefault(e => !e.Answered);
            if (launch != null)
            {
                launch.Answered = true;
                if (launch.RequestCode >= 0 && launch.From != null && !launch.From.IsDestroyed)
                    launch.From.PerformActivityResult(launch.RequestCode, resultCode, data);
            }
            if (!InBackground)
                return;
            InBackground = false;
            if (TopActivity != null)
                BringToFront(TopActivity);
        }

        /// <summary>
        /// The options menu of the top activity as it would show now (made again each time).
        /// </summary>
        public static OptionsMenu OpenOptionsMenu()
        {
            Activity activity = TopActivity ?? throw new InvalidOperationException("No activity is shown.");
            OptionsMenu menu = new OptionsMenu();
            if (activity.OnCreatePanelMenu(0, menu))
                activity.OnPrepareOptionsMenu(menu);
            return menu;
        }

        /// <summary>
        /// Chooses an item of the top activity's options menu, or an action bar button that is not in the menu
        /// (such as home); true when the app handled it.
        /// </summary>
        public static bool SelectOptionsItem(int itemId)
        {
            IMenuItem item = OpenOptionsMenu().FindItem(itemId) ?? new OptionsMenuItem(0, itemId, 0, null);
            return TopActivity.OnMenuItemSelected(0, item);
        }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (ResolveActivityType(intent) == null && new PackageManager().QueryIntentActivities(intent, 0).Count == 0)
                throw new ActivityNotFoundException("No Activity found to handle " + intent.Action + " " + intent.DataString);
            new Handler(Looper.MainLooper).Post(() => Launch(from, intent, requestCode));
        }

        private static void Launch(Context from, Intent intent, int requestCode)
        {
            Type type = ResolveActivityType(intent);
            Activity caller = from as Activity;
            if (type == null)
            {
                external.Add(new ExternalLaunch(intent, caller, requestCode));
                ToBackground();
                return;
            }
            InBackground = false;
            ActivityAttribute attribute = type.GetCustomAttribute<ActivityAttribute>();
            LaunchMode mode = attribute?.LaunchMode ?? LaunchMode.Multiple;
            ActivityFlags flags = intent.Flags;
            if ((flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0)
            {
                foreach (Activity old in stack.ToArray().Reverse())
                    Remove(old);
            }
            Activity existing = stack.LastOrDefault(a => a.GetType() == type);
            bool singleTop = mode == LaunchMode.SingleTop || (flags & ActivityFlags.SingleTop) != 0;
            if (existing != null && (mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance || (flags & ActivityFlags.ClearTop) != 0))
            {
                foreach (Activity above in stack.Skip(stack.IndexOf(existing) + 1).Reverse().ToArray())
                    Remove(above);
                if ((flags & ActivityFlags.ClearTop) != 0 && mode == LaunchMode.Multiple && !singleTop)
                    Remove(existing);
                else
                {
                    Deliver(existing, intent);
                    return;
                }
            }
            else if (singleTop && TopActivity?.GetType() == type)
            {
                Deliver(TopActivity, intent);
                return;
            }
            Activity previous = TopActivity;
            if (previous?.State == ActivityState.Resumed)
                previous.PerformPause();
            Activity activity = (Activity)Create(type);
            activity.Attach(DeviceContext);
            activity.Intent = intent;
            activity.ResultTo = requestCode >= 0 ? caller : null;
            activity.RequestCode = requestCode;
            activity.NoHistory = attribute?.NoHistory == true || (flags & ActivityFlags.NoHistory) != 0;
            if (attribute != null)
                activity.Window.SetSoftInputMode(attribute.WindowSoftInputMode);
            stack.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
            {
                stack.Remove(activity);
                activity.PerformDestroy();
                if (previous != null && !previous.IsFinishing)
                    BringToFront(previous);
                return;
            }
            activity.PerformStart();
            activity.PerformResume();
            if (previous != null && previous.State == ActivityState.Paused)
            {
                previous.PerformStop();
                if (previous.NoHistory)
                {
                    previous.IsFinishing = true;
                    Remove(previous);
                }
            }
        }

        internal static void Finish(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            new Handler(Looper.MainLooper).Post(() => Close(activity));
        }

        private static void Close(Activity activity)
        {
            if (activity.State == ActivityState.Destroyed || !stack.Contains(activity))
                return;
            if (TopActivity != activity)
            {
                Remove(activity);
                return;
            }
            if (activity.State == ActivityState.Resumed)
                activity.PerformPause();
            stack.Remove(activity);
            Activity next = TopActivity;
            if (next != null)
            {
                if (activity.ResultTo == next && activity.RequestCode >= 0)
                    next.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                if (!InBackground)
                    BringToFront(next);
            }
            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started)
                activity.PerformStop();
            activity.PerformDestroy();
        }

        internal static void AddDialog(Dialog dialog)
        {
            lock (dialogs)
                dialogs.Add(dialog);
        }

        internal static void RemoveDialog(Dialog dialog)
        {
            lock (dialogs)
                dialogs.Remove(dialog);
        }

        internal static Permission CheckPermission(string permission)
        {
            lock (permissions)
                return permissions.TryGetValue(permission, out Permission state) ? state : Permission.Granted;
        }

        /// <summary>
        /// Sets whether the app holds a permission (all are granted unless set otherwise).
        /// </summary>
        public static void SetPermission(string permission, Permission state)
        {
            lock (permissions)
                permissions[permission] = state;
        }

        internal static void RequestPermissions(Activity activity, string[] requested, int requestCode)
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                Permission[] results = requested.Select(p =>
                {
                    if (CheckPermission(p) != Permission.Granted)
                        SetPermission(p, PermissionRequestAnswer);
                    return CheckPermission(p);
                }).ToArray();
                activity.OnRequestPermissionsResult(requestCode, requested, results);
            });
        }

        internal static Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case Context.InputMethodService:
                    return inputMethodManager;
                case Context.TelephonyService:
                    return telephonyManager;
                case Context.LayoutInflaterService:
                    return new LayoutInflater(DeviceContext);
                default:
                    return null;
            }
        }

        private static void Deliver(Activity activity, Intent intent)
        {
            bool resumed = activity.State == ActivityState.Resumed;
            if (resumed)
                activity.PerformPause();
            activity.PerformNewIntent(intent);
            BringToFront(activity);
        }

        private static void BringToFront(Activity activity)
        {
            if (activity.State == ActivityState.Stopped)
                activity.PerformRestart();
            if (activity.State != ActivityState.Resumed)
                activity.PerformResume();
        }

        private static void ToBackground()
        {
            InBackground = true;
            Activity top = TopActivity;
            if (top == null)
                return;
            if (top.State == ActivityState.Resumed)
                top.PerformPause();
            if (top.State == ActivityState.Paused)
                top.PerformStop();
        }

        private static void Remove(Activity activity)
        {
            activity.IsFinishing = true;
            stack.Remove(activity);
            if (activity.State == ActivityState.Resumed)
                activity.PerformPause();
            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started)
                activity.PerformStop();
            if (activity.State != ActivityState.Destroyed)
                activity.PerformDestroy();
        }

        private static object Create(Type type)
        {
            try
            {
                ConstructorInfo plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (plain != null)
                    return plain.Invoke(null);
                ConstructorInfo peer = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null)
                    ?? throw new InvalidOperationException(type.FullName + " has no constructor the system can call.");
                return peer.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private sealed class ExternalLaunch
        {
            public ExternalLaunch(Intent intent, Activity from, int requestCode)
            {
                Intent = intent;
                From = from;
                RequestCode = requestCode;
            }

            public Intent Intent { get; }

            public Activity From { get; }

            public int RequestCode { get; }

            public bool Answered { get; set; }
        }
    }
}
