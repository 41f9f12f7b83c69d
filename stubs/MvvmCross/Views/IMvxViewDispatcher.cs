// Stand-in for MvvmCross.Views.IMvxViewDispatcher (MvvmCross core).
using System.Threading.Tasks;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    /// <summary>
    /// Hands navigation's requests to the view presenter on the main thread.
    /// </summary>
    public interface IMvxViewDispatcher
    {
        /// <summary>Shows the request's view; true when shown.</summary>
        Task<bool> ShowViewModel(MvxViewModelRequest request);

        /// <summary>Applies the hint (a close hint closes its view model's view); true when handled.</summary>
        Task<bool> ChangePresentation(MvxPresentationHint hint);
    }
}
