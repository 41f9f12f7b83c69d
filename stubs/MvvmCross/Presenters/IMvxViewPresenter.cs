// Stand-in for MvvmCross.Presenters.IMvxViewPresenter (MvvmCross core): the platform shows and closes views.
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    /// <summary>
    /// Shows the view of a view model request and closes views; the platform implements it and
    /// registers it in the container, where the view dispatcher finds it.
    /// </summary>
    public interface IMvxViewPresenter
    {
        /// <summary>Shows the view for the request; true when it was shown.</summary>
        Task<bool> Show(MvxViewModelRequest request);

        /// <summary>Applies a presentation change; true when it was handled.</summary>
        Task<bool> ChangePresentation(MvxPresentationHint hint);

        /// <summary>Closes the view of the view model; true when it was closed.</summary>
        Task<bool> Close(IMvxViewModel viewModel);
    }
}
