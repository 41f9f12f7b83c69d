// Stand-in for MvvmCross.Navigation.IMvxNavigationService (MvvmCross core).
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Opens view models (with a parameter, awaiting a result) and closes them.
    /// </summary>
    public interface IMvxNavigationService
    {
        /// <summary>Builds and shows TViewModel; completes after its Initialize.</summary>
        Task<bool> Navigate<TViewModel>(CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        /// <summary>Builds TViewModel, prepares it with the parameter and shows it.</summary>
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        /// <summary>Shows TViewModel and completes with the result it is closed with (default when closed without one).</summary>
        Task<TResult> Navigate<TViewModel, TResult>(CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>;

        /// <summary>Shows TViewModel with the parameter and completes with the result it is closed with.</summary>
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>;

        /// <summary>The same, with a presentation bundle handed to the view presenter's request.</summary>
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>;

        /// <summary>Closes the view model's view; true when closed.</summary>
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);

        /// <summary>Closes the view model's view and hands the result to the navigation awaiting it.</summary>
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default);
    }
}
