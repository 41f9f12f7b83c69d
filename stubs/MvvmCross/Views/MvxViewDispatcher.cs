// Stand-in for MvvmCross' view dispatcher (MvvmCross core): runs the registered presenter on the main thread.
using System;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    /// <summary>
    /// Resolves IMvxViewPresenter from the container at each call and runs it on the main thread;
    /// the presenter's exceptions reach the caller.
    /// </summary>
    public class MvxViewDispatcher : IMvxViewDispatcher
    {
        private readonly IMvxMainThreadAsyncDispatcher mainThreadDispatcher;
        private readonly IMvxIoCProvider iocProvider;

        /// <summary>Uses the main-thread dispatcher and the container holding the presenter.</summary>
        public MvxViewDispatcher(IMvxMainThreadAsyncDispatcher mainThreadDispatcher, IMvxIoCProvider iocProvider)
        {
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.iocProvider = iocProvider;
        }

        /// <inheritdoc />
        public Task<bool> ShowViewModel(MvxViewModelRequest request)
        {
            return OnMainThread(presenter => presenter.Show(request));
        }

        /// <inheritdoc />
        public Task<bool> ChangePresentation(MvxPresentationHint hint)
        {
            return OnMainThread(presenter => hint is MvxClosePresentationHint close
                ? presenter.Close(close.ViewModelToClose)
                : presenter.ChangePresentation(hint));
        }

        private async Task<bool> OnMainThread(Func<IMvxViewPresenter, Task<bool>> work)
        {
            if (!iocProvider.TryResolve(out IMvxViewPresenter presenter))
            {
                throw new InvalidOperationException("No IMvxViewPresenter is registered");
            }
            var handled = false;
            await mainThreadDispatcher.ExecuteOnMainThreadAsync(async () => handled = await work(presenter), false);
            return handled;
        }
    }
}
