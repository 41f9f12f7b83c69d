// Stand-in for AndroidX.Fragment.App.Fragment: a part of an activity's screen with its own lifecycle, hosted by a
// FragmentManager that moves it along with its host (attach, create, view, start, resume and back).
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// A part of a screen.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        private FragmentManager childManager;

        /// <summary>
        /// Creates the fragment.
        /// </summary>
        public Fragment()
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java fragment.
        /// </summary>
        protected Fragment(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The activity hosting the fragment, or null when not attached.
        /// </summary>
        public FragmentActivity Activity { get; private set; }

        /// <summary>
        /// The context of the fragment (its activity), or null when not attached.
        /// </summary>
        public Context Context
        {
            get
            {
                return Activity;
            }
        }

        /// <summary>
        /// The fragment's view, or null when it has none (yet).
        /// </summary>
        public virtual View View { get; private set; }

        /// <summary>
        /// Arguments given when the fragment was made.
        /// </summary>
        public Bundle Arguments { get; set; }

        /// <summary>
        /// Id of the container the fragment was added to.
        /// </summary>
        public int Id { get; internal set; }

        /// <summary>
        /// Tag the fragment was added with.
        /// </summary>
        public string Tag { get; internal set; }

        /// <summary>
        /// The manager hosting the fragment.
        /// </summary>
        public FragmentManager FragmentManager { get; internal set; }

        /// <summary>
        /// The manager hosting the fragment.
        /// </summary>
        public FragmentManager ParentFragmentManager
        {
            get
            {
                return FragmentManager;
            }
        }

        /// <summary>
        /// The manager of the fragments inside this one.
        /// </summary>
        public FragmentManager ChildFragmentManager
        {
            get
            {
                return childManager ?? (childManager = new FragmentManager(this));
            }
        }

        /// <summary>
        /// The fragment this one is inside, or null.
        /// </summary>
        public Fragment ParentFragment
        {
            get
            {
                return FragmentManager?.ParentFragment;
            }
        }

        /// <summary>
        /// True when the fragment adds items to the options menu.
        /// </summary>
        public bool HasOptionsMenu { get; set; }

        /// <summary>
        /// True while added to its activity.
        /// </summary>
        public bool IsAdded { get; internal set; }

        /// <summary>
        /// True while hidden.
        /// </summary>
        public bool IsHidden { get; internal set; }

        /// <summary>
        /// True while resumed.
        /// </summary>
        public bool IsResumed
        {
            get
            {
                return State == FragmentState.Resumed;
            }
        }

        /// <summary>
        /// True when added, shown and with a view.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return IsAdded && !IsHidden && View != null;
            }
        }

        /// <summary>
        /// The resources of the activity.
        /// </summary>
        public Resources Resources
        {
            get
            {
                return Activity?.Resources ?? throw new InvalidOperationException("Fragment " + GetType().Name + " not attached to a context.");
            }
        }

        /// <summary>
        /// The inflater the fragment's view is built with.
        /// </summary>
        public LayoutInflater LayoutInflater
        {
            get
            {
                return Activity?.LayoutInflater;
            }
        }

        internal FragmentState State { get; private set; }

        /// <summary>
        /// Makes a fragment from its class name: the full name in any case, or the Java name ([Register]).
        /// </summary>
        public static Fragment Instantiate(Context context, string fname)
        {
            return Instantiate(context, fname, null);
        }

        /// <summary>
        /// Makes a fragment from its class name, with arguments.
        /// </summary>
        public static Fragment Instantiate(Context context, string fname, Bundle args)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(Types)
                .FirstOrDefault(t => typeof(Fragment).IsAssignableFrom(t) && !t.IsAbstract
                    && (string.Equals(t.FullName, fname, StringComparison.OrdinalIgnoreCase)
                        || t.GetCustomAttribute<RegisterAttribute>()?.Name.Replace('/', '.') == fname))
                ?? throw new InvalidOperationException("Unable to instantiate fragment " + fname + ": make sure class name exists");
            Fragment fragment = (Fragment)Activator.CreateInstance(type, true);
            fragment.Arguments = args;
            return fragment;
        }

        /// <summary>
        /// Starts an activity from the fragment's activity.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Activity.StartActivity(intent);
        }

        /// <summary>
        /// A string resource.
        /// </summary>
        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        /// <summary>
        /// The fragment is attached to its activity.
        /// </summary>
        public virtual void OnAttach(Context context)
        {
        }

        /// <summary>
        /// The fragment is created.
        /// </summary>
        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Builds the fragment's view (none by default).
        /// </summary>
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        /// <summary>
        /// The fragment's view was built.
        /// </summary>
        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// The activity's creation is done.
        /// </summary>
        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// The fragment becomes visible.
        /// </summary>
        public virtual void OnStart()
        {
        }

        /// <summary>
        /// The fragment takes input.
        /// </summary>
        public virtual void OnResume()
        {
        }

        /// <summary>
        /// The fragment stops taking input.
        /// </summary>
        public virtual void OnPause()
        {
        }

        /// <summary>
        /// The fragment is no longer visible.
        /// </summary>
        public virtual void OnStop()
        {
        }

        /// <summary>
        /// The fragment's view is going away.
        /// </summary>
        public virtual void OnDestroyView()
        {
        }

        /// <summary>
        /// The fragment is destroyed.
        /// </summary>
        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The fragment leaves its activity.
        /// </summary>
        public virtual void OnDetach()
        {
        }

        /// <summary>
        /// The fragment was shown or hidden.
        /// </summary>
        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        /// <summary>
        /// Adds the fragment's items to the options menu.
        /// </summary>
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        /// <summary>
        /// Updates the fragment's items before the menu shows.
        /// </summary>
        public virtual void OnPrepareOptionsMenu(IMenu menu)
        {
        }

        /// <summary>
        /// An options menu item was chosen; true when handled.
        /// </summary>
        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        internal void MoveToState(FragmentState target)
        {
            if (State < FragmentState.Created && target >= FragmentState.Created)
            {
                Activity = FragmentManager.HostActivity;
                OnAttach(Activity);
                OnCreate(null);
                State = FragmentState.Created;
                childManager?.DispatchState(State);
            }
            if (State < FragmentState.ViewCreated && target >= FragmentState.ViewCreated)
            {
                ViewGroup container = Id == 0 ? null : FragmentManager.FindContainer(Id, this);
                View = OnCreateView(LayoutInflater, container, null);
                if (View != null)
                {
                    if (container != null && View.Parent == null)
                        container.AddView(View);
                    if (IsHidden)
                        View.Visibility = ViewStates.Gone;
                    OnViewCreated(View, null);
                }
                OnActivityCreated(null);
                State = FragmentState.ViewCreated;
                childManager?.DispatchState(State);
            }
            if (State < FragmentState.Started && target >= FragmentState.Started)
            {
                OnStart();
                State = FragmentState.Started;
                childManager?.DispatchState(State);
            }
            if (State < FragmentState.Resumed && target >= FragmentState.Resumed)
            {
                OnResume();
                State = FragmentState.Resumed;
                childManager?.DispatchState(State);
            }
            if (State == FragmentState.Resumed && target < FragmentState.Resumed)
            {
                childManager?.DispatchState(FragmentState.Started);
                OnPause();
                State = FragmentState.Started;
            }
            if (State == FragmentState.Started && target < FragmentState.Started)
            {
                childManager?.DispatchState(FragmentState.ViewCreated);
                OnStop();
                State = FragmentState.ViewCreated;
            }
            if (State == FragmentState.ViewCreated && target < FragmentState.ViewCreated)
            {
                childManager?.DispatchState(FragmentState.Created);
                OnDestroyView();
                (View?.Parent as ViewGroup)?.RemoveView(View);
                View = null;
                State = FragmentState.Created;
            }
            if (State == FragmentState.Created && target < FragmentState.Created)
            {
                childManager?.DispatchState(FragmentState.Initializing);
                OnDestroy();
                OnDetach();
                State = FragmentState.Initializing;
                Activity = null;
            }
        }

        private static Type[] Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
