// Stand-in for AndroidX.Fragment.App.FragmentManager: the fragments of an activity (or of a parent fragment),
// their transactions and back stack. Committed transactions run on the UI thread; the fragments follow the host's
// lifecycle.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;

namespace AndroidX.Fragment.App
{
    /// <summary>
    /// Adds, removes and keeps fragments.
    /// </summary>
    public class FragmentManager : Java.Lang.Object
    {
        /// <summary>Pop the named entry too.</summary>
        public const int PopBackStackInclusive = 1;

        private readonly FragmentActivity activity;
        private readonly List<Fragment> added = new List<Fragment>();
        private readonly List<Fragment> active = new List<Fragment>();
        private readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        private readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        private FragmentState hostState;
        private bool executing;

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        internal FragmentManager(Fragment parent)
        {
            ParentFragment = parent;
        }

        /// <summary>
        /// An entry of the back stack.
        /// </summary>
        public interface IBackStackEntry
        {
            /// <summary>Id of the entry.</summary>
            int Id { get; }

            /// <summary>Name given to AddToBackStack.</summary>
            string Name { get; }
        }

        /// <summary>
        /// Raised when the back stack changes.
        /// </summary>
        public event EventHandler BackStackChanged;

        /// <summary>
        /// The fragments added, in order.
        /// </summary>
        public IList<Fragment> Fragments
        {
            get
            {
                return added.ToList();
            }
        }

        /// <summary>
        /// Number of entries of the back stack.
        /// </summary>
        public int BackStackEntryCount
        {
            get
            {
                return backStack.Count;
            }
        }

        internal Fragment ParentFragment { get; }

        internal FragmentActivity HostActivity
        {
            get
            {
                return activity ?? ParentFragment.Activity;
            }
        }

        /// <summary>
        /// The back stack entry at the index (0 is the oldest).
        /// </summary>
        public IBackStackEntry GetBackStackEntryAt(int index)
        {
            return backStack[index];
        }

        /// <summary>
        /// Starts a transaction.
        /// </summary>
        public FragmentTransaction BeginTransaction()
        {
            return new FragmentTransaction(this);
        }

        /// <summary>
        /// The fragment last added to the container with the id (or whose id it is), or null.
        /// </summary>
        public Fragment FindFragmentById(int id)
        {
            return added.LastOrDefault(f => f.Id == id) ?? active.LastOrDefault(f => f.Id == id);
        }

        /// <summary>
        /// The fragment with the tag, or null.
        /// </summary>
        public Fragment FindFragmentByTag(string tag)
        {
            return added.LastOrDefault(f => f.Tag == tag) ?? active.LastOrDefault(f => f.Tag == tag);
        }

        /// <summary>
        /// Runs the committed transactions now; true when there were some.
        /// </summary>
        public bool ExecutePendingTransactions()
        {
            if (executing)
                return false;
            bool any = false;
            executing = true;
            try
            {
                while (pending.Count > 0)
                {
                    FragmentTransaction transaction = pending[0];
                    pending.RemoveAt(0);
                    Run(transaction);
                    any = true;
                }
            }
            finally
            {
                executing = false;
            }
            return any;
        }

        /// <summary>
        /// Undoes the last back stack entry, on the UI thread.
        /// </summary>
        public void PopBackStack()
        {
            new Handler(Looper.MainLooper).Post(() => PopBackStackImmediate());
        }

        /// <summary>
        /// Undoes entries down to the named one (inclusive with PopBackStackInclusive), on the UI thread.
        /// </summary>
        public void PopBackStack(string name, int flags)
        {
            new Handler(Looper.MainLooper).Post(() => PopBackStackImmediate(name, flags));
        }

        /// <summary>
        /// Undoes the last back stack entry now; false when the back stack is empty.
        /// </summary>
        public bool PopBackStackImmediate()
        {
            return PopBackStackImmediate(null, 0);
        }

        /// <summary>
        /// Undoes entries now: the last one (name null), all (name null, inclusive), or those above the named one
        /// (and it, when inclusive); false when nothing was undone.
        /// </summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            int index;
            if (name == null)
                index = (flags & PopBackStackInclusive) != 0 ? 0 : backStack.Count - 1;
            else
            {
                index = backStack.FindLastIndex(t => t.Name == name);
                if (index < 0)
                    return false;
                if ((flags & PopBackStackInclusive) == 0)
                    index++;
            }
            if (index < 0 || index >= backStack.Count)
                return false;
            while (backStack.Count > index)
            {
                FragmentTransaction last = backStack[backStack.Count - 1];
                backStack.RemoveAt(backStack.Count - 1);
                last.Reverse();
            }
            BackStackChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal void Enqueue(FragmentTransaction transaction)
        {
            pending.Add(transaction);
            new Handler(Looper.MainLooper).Post(() => ExecutePendingTransactions());
        }

        internal void Run(FragmentTransaction transaction)
        {
            transaction.Forward();
            if (transaction.AddedToBackStack)
            {
                backStack.Add(transaction);
                BackStackChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void AddFragment(Fragment fragment, int containerId, string tag)
        {
            fragment.FragmentManager = this;
            if (containerId != 0)
                fragment.Id = containerId;
            if (tag != null)
                fragment.Tag = tag;
            if (!active.Contains(fragment))
                active.Add(fragment);
            if (!added.Contains(fragment))
                added.Add(fragment);
            fragment.IsAdded = true;
            fragment.MoveToState(hostState);
        }

        internal void RemoveFragment(Fragment fragment, bool keep)
        {
            added.Remove(fragment);
            fragment.IsAdded = false;
            fragment.MoveToState(keep ? FragmentState.Created : FragmentState.Initializing);
            if (!keep)
                active.Remove(fragment);
        }

        internal void DetachFragment(Fragment fragment)
        {
            added.Remove(fragment);
            fragment.IsAdded = false;
            fragment.MoveToState(FragmentState.Created);
        }

        internal void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
                return;
            fragment.IsHidden = hidden;
            if (fragment.View != null)
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            fragment.OnHiddenChanged(hidden);
        }

        internal IEnumerable<Fragment> InContainer(int containerId)
        {
            return added.Where(f => f.Id == containerId).ToList();
        }

        internal void DispatchState(FragmentState state)
        {
            hostState = state;
            foreach (Fragment fragment in added.ToList())
                fragment.MoveToState(state);
            if (state == FragmentState.Initializing)
            {
                foreach (Fragment fragment in active.ToList())
                    fragment.MoveToState(state);
                active.Clear();
            }
        }

        internal ViewGroup FindContainer(int id, Fragment fragment)
        {
            View found = activity != null ? activity.FindViewById(id) : ParentFragment.View?.FindViewById(id);
            return found as ViewGroup ?? throw new InvalidOperationException("No view found for id 0x" + id.ToString("x") + " for fragment " + fragment.GetType().Name);
        }

        internal bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            bool any = false;
            foreach (Fragment fragment in added.ToList().Where(f => !f.IsHidden && f.HasOptionsMenu))
            {
                fragment.OnCreateOptionsMenu(menu, inflater);
                any = true;
            }
            return any;
        }

        internal void DispatchPrepareOptionsMenu(IMenu menu)
        {
            foreach (Fragment fragment in added.ToList().Where(f => !f.IsHidden && f.HasOptionsMenu))
                fragment.OnPrepareOptionsMenu(menu);
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            return added.ToList().Where(f => !f.IsHidden && f.HasOptionsMenu).Any(f => f.OnOptionsItemSelected(item));
        }
    }
}
