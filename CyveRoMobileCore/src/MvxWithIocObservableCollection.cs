/*
 * Observable collection that runs its main-thread work through an MvvmCross dispatcher. The
 * dispatcher is taken from an IoC provider passed to a constructor, or otherwise from the global
 * Mvx.IoCProvider.
 */
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core
{
    public class MvxWithIocObservableCollection<TItem> : MvxObservableCollection<TItem>
    {
        private IMvxIoCProvider _iocProvider;

        public MvxWithIocObservableCollection() : this((IMvxIoCProvider)null)
        {
        }

        public MvxWithIocObservableCollection(IMvxIoCProvider iocProvider)
        {
            _iocProvider = iocProvider;
        }

        public MvxWithIocObservableCollection(IEnumerable<TItem> items) : this(items, null)
        {
        }

        public MvxWithIocObservableCollection(IEnumerable<TItem> items, IMvxIoCProvider iocProvider) : base(items)
        {
            _iocProvider = iocProvider;
        }

        /// <summary>
        /// The provider is chosen on each call, so a collection built without one uses whatever
        /// global provider exists at that moment. If no provider or dispatcher is found, the method
        /// returns null instead of a Task.
        /// </summary>
        protected override Task InvokeOnMainThread(Action action)
        {
            var dispatcherProvider = _iocProvider ?? Mvx.IoCProvider;
            var mainThreadDispatcher = dispatcherProvider?.Resolve<IMvxMainThreadAsyncDispatcher>();
            return mainThreadDispatcher?.ExecuteOnMainThreadAsync(action, true);
        }
    }
}
