// Stand-in for MvvmCross.Navigation.MvxNavigationService (MvvmCross core).
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Navigation: the loader builds the view model (Prepare, Prepare(param), Initialize started),
    /// the view dispatcher shows it, then Initialize is awaited. A result navigation waits for
    /// Close(viewModel, result) or for the view model to complete or cancel its CloseCompletionSource.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly ConditionalWeakTable<IMvxViewModel, TaskCompletionSource<object>> results = new ConditionalWeakTable<IMvxViewModel, TaskCompletionSource<object>>();

        /// <summary>Uses the loader to build view models and the dispatcher to show them.</summary>
        public MvxNavigationService(IMvxViewModelLoader viewModelLoader, IMvxViewDispatcher viewDispatcher, IMvxIoCProvider iocProvider)
        {
            ViewModelLoader = viewModelLoader;
            ViewDispatcher = viewDispatcher;
        }

        /// <summary>Builds view models.</summary>
        protected IMvxViewModelLoader ViewModelLoader { get; }

        /// <summary>Hands requests to the presenter.</summary>
        protected IMvxViewDispatcher ViewDispatcher { get; }

        /// <inheritdoc />
        public Task<bool> Navigate<TViewModel>(CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel));
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request);
            return Show(request, cancellationToken);
        }

        /// <inheritdoc />
        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel));
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, param);
            return Show(request, cancellationToken);
        }

        /// <inheritdoc />
        public Task<TResult> Navigate<TViewModel, TResult>(CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel));
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request);
            return ShowForResult<TResult>(request, cancellationToken);
        }

        /// <inheritdoc />
        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel));
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, param);
            return ShowForResult<TResult>(request, cancellationToken);
        }

        /// <inheritdoc />
        public Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            // No presenter here reads presentation values, so the bundle is not passed on.
            return Navigate<TViewModel, TParameter, TResult>(param, cancellationToken);
        }

        /// <inheritdoc />
        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            // No close events are raised here, unlike MvvmCross, which raises WillClose before the
            // close hint goes to the presenter and DidClose after it.
            return ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel));
        }

        /// <inheritdoc />
        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            results.TryGetValue(viewModel, out var completion);
            // Taken away while the view closes, so the view model's ViewDestroy cannot cancel it.
            viewModel.CloseCompletionSource = null;
            try
            {
                var closed = await Close((IMvxViewModel)viewModel, cancellationToken);
                if (closed)
                {
                    completion?.TrySetResult(result);
                    results.Remove(viewModel);
                }
                else
                {
                    viewModel.CloseCompletionSource = completion;
                }
                return closed;
            }
            catch (Exception e)
            {
                completion?.TrySetException(e);
                return false;
            }
        }

        private async Task<bool> Show(MvxViewModelInstanceRequest request, CancellationToken cancellationToken)
        {
            // Every Navigate overload passes through here, and no navigation events are raised on
            // the way, unlike MvvmCross, which raises WillNavigate before the view model is shown
            // and DidNavigate after it.
            cancellationToken.ThrowIfCancellationRequested();
            var shown = await ViewDispatcher.ShowViewModel(request);
            if (request.ViewModelInstance.InitializeTask != null)
            {
                await request.ViewModelInstance.InitializeTask;
            }
            return shown;
        }

        private async Task<TResult> ShowForResult<TResult>(MvxViewModelInstanceRequest request, CancellationToken cancellationToken)
        {
            var viewModel = (IMvxViewModelResult<TResult>)request.ViewModelInstance;
            var completion = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            viewModel.CloseCompletionSource = completion;
            results.AddOrUpdate(viewModel, completion);
            try
            {
                await Show(request, cancellationToken);
            }
            catch (Exception)
            {
                results.Remove(viewModel);
                throw;
            }
            using (cancellationToken.Register(() => completion.TrySetCanceled()))
            {
                try
                {
                    return (TResult)await completion.Task;
                }
                catch (Exception)
                {
                    // As in MvvmCross: a result that is cancelled, faulted or of another type gives the default result.
                    return default(TResult);
                }
                finally
                {
                    results.Remove(viewModel);
                }
            }
        }
    }
}
