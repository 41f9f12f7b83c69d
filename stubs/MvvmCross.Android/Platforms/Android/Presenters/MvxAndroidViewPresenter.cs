// Stand-in for MvvmCross.Platforms.Android.Presenters.MvxAndroidViewPresenter (MvvmCross Android platform).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Microsoft.Extensions.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters.Attributes;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Presenters
{
    /// <summary>
    /// Shows a view model by the presentation attribute of its view. An activity is started through an
    /// intent from the top activity (from the application context, as a new task, when there is none); the
    /// view model built by navigation travels in the child view model cache, its key in the intent. A
    /// fragment is put into the container of the activity showing the host view model, replacing what the
    /// container held, through a transaction of that activity's fragment manager (on the back stack when
    /// the attribute says so); when the top activity is not the host, the host is shown first and the
    /// fragment once it resumed. Closing a view model finishes its activity or pops (or removes) its fragment.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private MvxViewModelRequest pendingFragmentRequest;
        private MvxApplicationCallbacksCurrentTopActivity subscribedTracker;

        /// <summary>A presenter of the views of the assemblies.</summary>
        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies;
        }

        /// <summary>The assemblies holding the views.</summary>
        protected IEnumerable<Assembly> AndroidViewAssemblies { get; }

        /// <summary>The top activity.</summary>
        protected virtual Activity CurrentActivity => Tracker.Activity;

        /// <summary>The fragment manager of the top activity.</summary>
        protected virtual FragmentManager CurrentFragmentManager => (CurrentActivity as FragmentActivity)?.SupportFragmentManager;

        private MvxApplicationCallbacksCurrentTopActivity Tracker => Mvx.IoCProvider.Resolve<MvxApplicationCallbacksCurrentTopActivity>();

        /// <inheritdoc />
        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var viewType = Mvx.IoCProvider.Resolve<MvxViewsContainer>().GetViewType(request.ViewModelType);
            var attribute = GetPresentationAttribute(viewType, request.ViewModelType);
            switch (attribute)
            {
                case MvxActivityPresentationAttribute activityAttribute:
                    return Task.FromResult(ShowActivity(viewType, activityAttribute, request));
                case MvxFragmentPresentationAttribute fragmentAttribute:
                    return Task.FromResult(ShowFragment(viewType, fragmentAttribute, request));
                default:
                    throw new InvalidOperationException($"{viewType.Name} has no presentation the Android presenter knows");
            }
        }

        /// <inheritdoc />
        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            return Task.FromResult(false);
        }

        /// <inheritdoc />
        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var viewType = Mvx.IoCProvider.Resolve<MvxViewsContainer>().GetViewType(viewModel.GetType());
            var attribute = GetPresentationAttribute(viewType, viewModel.GetType());
            return Task.FromResult(attribute is MvxFragmentPresentationAttribute ? CloseFragment(viewModel) : CloseActivity(viewModel));
        }

        /// <summary>
        /// The view's presentation attribute (an activity without one is an activity presentation, a
        /// fragment a fragment presentation into the current activity); its ViewModelType is the shown one.
        /// </summary>
        protected virtual MvxBasePresentationAttribute GetPresentationAttribute(Type viewType, Type viewModelType)
        {
            var attribute = viewType.GetCustomAttributes<MvxBasePresentationAttribute>(true).FirstOrDefault();
            if (attribute == null && typeof(Activity).IsAssignableFrom(viewType))
            {
                attribute = new MvxActivityPresentationAttribute();
            }
            else if (attribute == null && typeof(Fragment).IsAssignableFrom(viewType))
            {
                attribute = new MvxFragmentPresentationAttribute();
            }
            if (attribute != null)
            {
                attribute.ViewModelType = viewModelType;
            }
            return attribute;
        }

        /// <summary>Starts the activity of the request.</summary>
        protected virtual bool ShowActivity(Type viewType, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var globals = Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>();
            var intent = new Intent(globals.ApplicationContext, viewType);
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
            {
                intent.PutExtra(MvxChildViewModelCache.IntentKey, Mvx.IoCProvider.Resolve<MvxChildViewModelCache>().Cache(instanceRequest.ViewModelInstance));
            }
            var activity = CurrentActivity;
            if (activity == null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
                globals.ApplicationContext.StartActivity(intent);
            }
            else
            {
                activity.StartActivity(intent);
            }
            return true;
        }

        /// <summary>Shows the fragment of the request in its host activity.</summary>
        protected virtual bool ShowFragment(Type viewType, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var activity = CurrentActivity;
            var hostType = attribute.ActivityHostViewModelType ?? ((activity as IMvxView)?.ViewModel)?.GetType();
            if (hostType != null && !IsHost(activity, hostType))
            {
                pendingFragmentRequest = request;
                WatchResumes();
                return Show(new MvxViewModelRequest(hostType)).GetAwaiter().GetResult();
            }
            if (!(activity is FragmentActivity host) || host.FindViewById(attribute.FragmentContentId) == null)
            {
                throw new InvalidOperationException($"No container {attribute.FragmentContentId} to show {viewType.Name} in");
            }
            PerformShowFragmentTransaction(host.SupportFragmentManager, viewType, attribute, request);
            return true;
        }

        /// <summary>Puts a new fragment of the view type, with the request's view model, into the container.</summary>
        protected virtual void PerformShowFragmentTransaction(FragmentManager fragmentManager, Type viewType, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
            var fragment = (Fragment)Activator.CreateInstance(viewType);
            if (fragment is IMvxView view)
            {
                view.ViewModel = request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null
                    ? instanceRequest.ViewModelInstance
                    : Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request);
            }
            var tag = FragmentJavaName(viewType);
            var transaction = fragmentManager.BeginTransaction();
            if (attribute.AddToBackStack)
            {
                transaction.AddToBackStack(tag);
            }
            OnBeforeFragmentChanging(transaction, fragment, attribute, request);
            transaction.Replace(attribute.FragmentContentId, fragment, tag);
            transaction.Commit();
            fragmentManager.ExecutePendingTransactions();
        }

        /// <summary>Last moment before the fragment transaction is committed.</summary>
        protected virtual void OnBeforeFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
        {
        }

        /// <summary>Pops every fragment of the top activity's back stack; false when it cannot.</summary>
        protected virtual bool CloseFragments()
        {
            var fragmentManager = CurrentFragmentManager;
            if (fragmentManager == null)
            {
                return false;
            }
            try
            {
                fragmentManager.PopBackStackImmediate(null, FragmentManager.PopBackStackInclusive);
                return true;
            }
            catch (Exception e)
            {
                Logger?.LogError(e, "Closing the fragments failed");
                return false;
            }
        }

        /// <summary>Finishes the live activity showing the view model; false when none does.</summary>
        protected virtual bool CloseActivity(IMvxViewModel viewModel)
        {
            var activity = Tracker.Activities.LastOrDefault(a => (a as IMvxView)?.ViewModel == viewModel);
            if (activity == null)
            {
                Logger?.LogWarning("No activity shows {ViewModel}", viewModel.GetType().Name);
                return false;
            }
            activity.Finish();
            return true;
        }

        /// <summary>Pops the back stack down to the view model's fragment, or removes the fragment; false when no live activity holds it.</summary>
        protected virtual bool CloseFragment(IMvxViewModel viewModel)
        {
            foreach (var activity in Tracker.Activities.Reverse().OfType<FragmentActivity>())
            {
                var fragmentManager = activity.SupportFragmentManager;
                var fragment = fragmentManager.Fragments.FirstOrDefault(f => (f as IMvxView)?.ViewModel == viewModel);
                if (fragment == null)
                {
                    continue;
                }
                for (var i = fragmentManager.BackStackEntryCount - 1; i >= 0; i--)
                {
                    if (fragmentManager.GetBackStackEntryAt(i).Name == fragment.Tag)
                    {
                        fragmentManager.PopBackStackImmediate(fragment.Tag, FragmentManager.PopBackStackInclusive);
                        return true;
                    }
                }
                fragmentManager.BeginTransaction().Remove(fragment).CommitNow();
                return true;
            }
            Logger?.LogWarning("No fragment shows {ViewModel}", viewModel.GetType().Name);
            return false;
        }

        /// <summary>The Java name of a fragment class: its namespace in lower case and its name.</summary>
        protected static string FragmentJavaName(Type fragmentType)
        {
            var ns = fragmentType.Namespace ?? string.Empty;
            return (ns.Length > 0 ? ns.ToLowerInvariant() + "." : string.Empty) + fragmentType.Name;
        }

        private ILogger Logger
        {
            get
            {
                Mvx.IoCProvider.TryResolve(out ILoggerFactory factory);
                return factory?.CreateLogger(nameof(MvxAndroidViewPresenter));
            }
        }

        private static bool IsHost(Activity activity, Type hostType)
        {
            var viewModel = (activity as IMvxView)?.ViewModel;
            return viewModel != null && hostType.IsInstanceOfType(viewModel);
        }

        private void WatchResumes()
        {
            var tracker = Tracker;
            if (subscribedTracker != tracker)
            {
                tracker.ActivityResumed += OnActivityResumed;
                subscribedTracker = tracker;
            }
        }

        private void OnActivityResumed(Activity activity)
        {
            var request = pendingFragmentRequest;
            if (request == null)
            {
                return;
            }
            var viewType = Mvx.IoCProvider.Resolve<MvxViewsContainer>().GetViewType(request.ViewModelType);
            if (GetPresentationAttribute(viewType, request.ViewModelType) is MvxFragmentPresentationAttribute attribute
                && attribute.ActivityHostViewModelType != null && IsHost(activity, attribute.ActivityHostViewModelType))
            {
                pendingFragmentRequest = null;
                ShowFragment(viewType, attribute, request);
            }
        }
    }
}
