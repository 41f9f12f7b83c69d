// Stand-in for Android.App.Activity: a screen of the app. The device (Android.Host.AppHost) creates activities
// from intents and drives their lifecycle; the activity keeps its window, content views, intent and result.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A screen of the app.
    /// </summary>
    public class Activity : ContextWrapper
    {
        private Window window;
        private LayoutInflater layoutInflater;
        private MenuInflater menuInflater;

        /// <summary>
        /// Creates the activity (the device does this from an intent).
        /// </summary>
        public Activity()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java activity.
        /// </summary>
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The intent that started the activity (or the latest one delivered to it).
        /// </summary>
        public virtual Intent Intent { get; set; }

        /// <summary>
        /// The application.
        /// </summary>
        public Application Application
        {
            get
            {
                return AppHost.Application;
            }
        }

        /// <summary>
        /// The activity's window.
        /// </summary>
        public virtual Window Window
        {
            get
            {
                return window ?? (window = new Window(this));
            }
        }

        /// <summary>
        /// The focused view, or null.
        /// </summary>
        public virtual View CurrentFocus
        {
            get
            {
                return Window.CurrentFocus;
            }
        }

        /// <summary>
        /// Inflater of the activity's layouts.
        /// </summary>
        public virtual LayoutInflater LayoutInflater
        {
            get
            {
                return layoutInflater ?? (layoutInflater = new LayoutInflater(this));
            }
        }

        /// <summary>
        /// Inflater of the activity's menus.
        /// </summary>
        public virtual MenuInflater MenuInflater
        {
            get
            {
                return menuInflater ?? (menuInflater = new MenuInflater(this));
            }
        }

        /// <summary>
        /// Title of the activity.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// True once Finish was called.
        /// </summary>
        public bool IsFinishing { get; internal set; }

        /// <summary>
        /// True once destroyed.
        /// </summary>
        public bool IsDestroyed
        {
            get
            {
                return State == ActivityState.Destroyed;
            }
        }

        /// <summary>
        /// True while the activity is being recreated for a configuration change (never here).
        /// </summary>
        public virtual bool IsChangingConfigurations
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Where the activity is in its lifecycle.
        /// </summary>
        public ActivityState State { get; internal set; }

        internal Activity ResultTo { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        internal bool NoHistory { get; set; }

        /// <summary>
        /// A system service; the layout inflater is the activity's own.
        /// </summary>
        public override Java.Lang.Object GetSystemService(string name)
        {
            return name == LayoutInflaterService ? LayoutInflater : base.GetSystemService(name);
        }

        /// <summary>
        /// The view with the id in the activity's window, or null.
        /// </summary>
        public View FindViewById(int id)
        {
            return Window.FindViewById(id);
        }

        /// <summary>
        /// The view with the id in the activity's window, as T (null when absent or of another type).
        /// </summary>
        public T FindViewById<T>(int id)
            where T : View
        {
            return Window.FindViewById(id) as T;
        }

        /// <summary>
        /// Makes the layout resource the activity's content.
        /// </summary>
        public virtual void SetContentView(int layoutResID)
        {
            ViewGroup content = (ViewGroup)Window.DecorView;
            content.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, content, true);
        }

        /// <summary>
        /// Makes the view the activity's content.
        /// </summary>
        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        /// <summary>
        /// Runs the action on the UI thread (at once when called on it).
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            AppHost.RunOnUiThread(action);
        }

        /// <summary>
        /// Closes the activity; the one below it comes back.
        /// </summary>
        public virtual void Finish()
        {
            AppHost.Finish(this);
        }

        /// <summary>
        /// Sets the result given back to the activity that started this one for a result.
        /// </summary>
        public void SetResult(Result resultCode)
        {
            SetResult(resultCode, null);
        }

        /// <summary>
        /// Sets the result and its data.
        /// </summary>
        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        /// <summary>
        /// Starts an activity whose result comes back to OnActivityResult with the request code.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            AppHost.StartActivity(this, intent, requestCode);
        }

        /// <summary>
        /// Asks the user for permissions; the answer comes to OnRequestPermissionsResult.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            AppHost.RequestPermissions(this, permissions, requestCode);
        }

        /// <summary>
        /// Sets the transition animations of the last start or finish (none are played here).
        /// </summary>
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>
        /// Asks for the options menu to be made again (the device makes it afresh each time it opens).
        /// </summary>
        public virtual void InvalidateOptionsMenu()
        {
        }

        /// <summary>
        /// Called when the back key is pressed; finishes the activity.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        /// <summary>
        /// Fills the options menu; true to show it.
        /// </summary>
        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        /// <summary>
        /// Updates the options menu before it shows; true to show it.
        /// </summary>
        public virtual bool OnPrepareOptionsMenu(IMenu menu)
        {
            return true;
        }

        /// <summary>
        /// An options menu item was chosen; true when handled.
        /// </summary>
        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        /// <summary>
        /// Fills the menu of a panel (the options menu for feature 0).
        /// </summary>
        public virtual bool OnCreatePanelMenu(int featureId, IMenu menu)
        {
            return OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// A menu item of a panel was chosen; true when handled.
        /// </summary>
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            return OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The user answered a permission request.
        /// </summary>
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        /// <summary>
        /// The activity is created.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        }

        /// <summary>
        /// The activity becomes visible.
        /// </summary>
        protected virtual void OnStart()
        {
            Application?.Dispatch(c => c.OnActivityStarted(this));
        }

        /// <summary>
        /// The stopped activity comes back.
        /// </summary>
        protected virtual void OnRestart()
        {
        }

        /// <summary>
        /// The activity gets the user's input.
        /// </summary>
        protected virtual void OnResume()
        {
            Application?.Dispatch(c => c.OnActivityResumed(this));
        }

        /// <summary>
        /// The activity's resume is complete.
        /// </summary>
        protected virtual void OnPostResume()
        {
        }

        /// <summary>
        /// The activity loses the user's input.
        /// </summary>
        protected virtual void OnPause()
        {
            Application?.Dispatch(c => c.OnActivityPaused(this));
        }

        /// <summary>
        /// The activity is no longer visible.
        /// </summary>
        protected virtual void OnStop()
        {
            Application?.Dispatch(c => c.OnActivityStopped(this));
        }

        /// <summary>
        /// The activity is destroyed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Application?.Dispatch(c => c.OnActivityDestroyed(this));
        }

        /// <summary>
        /// A new intent was delivered to the existing activity.
        /// </summary>
        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// An activity started for a result ended.
        /// </summary>
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            State = ActivityState.Created;
            OnCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            OnStart();
            State = ActivityState.Started;
        }

        internal void PerformRestart()
        {
            OnRestart();
            PerformStart();
        }

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            OnPostResume();
        }

        internal void PerformPause()
        {
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            OnDestroy();
            State = ActivityState.Destroyed;
        }

        internal void PerformNewIntent(Intent intent)
        {
            Intent = intent;
            OnNewIntent(intent);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}
