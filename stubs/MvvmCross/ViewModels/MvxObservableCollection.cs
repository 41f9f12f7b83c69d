// Stand-in for MvvmCross.ViewModels.MvxObservableCollection<T> (MvvmCross core).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// ObservableCollection whose change events are raised on the main thread, with a bulk ReplaceWith
    /// that raises a single Reset.
    /// </summary>
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        private int suppressEvents;

        /// <summary>An empty collection.</summary>
        public MvxObservableCollection()
        {
        }

        /// <summary>A collection holding the items.</summary>
        public MvxObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>Replaces every item, then raises one Reset.</summary>
        public virtual void ReplaceWith(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            suppressEvents++;
            try
            {
                Clear();
                foreach (var item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                suppressEvents--;
            }
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <inheritdoc />
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (suppressEvents == 0)
            {
                InvokeOnMainThread(() => base.OnCollectionChanged(e));
            }
        }

        /// <inheritdoc />
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (suppressEvents == 0)
            {
                InvokeOnMainThread(() => base.OnPropertyChanged(e));
            }
        }

        /// <summary>
        /// Runs the action through the global container's main-thread dispatcher, or inline without one.
        /// </summary>
        protected virtual Task InvokeOnMainThread(Action action)
        {
            IMvxMainThreadAsyncDispatcher dispatcher = null;
            if (Mvx.IoCProvider?.TryResolve(out dispatcher) != true)
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.ExecuteOnMainThreadAsync(action);
        }
    }
}
