// Stand-in for MvvmCross.ViewModels.IMvxViewModelResult<TResult> (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A view model that returns a result to the one that navigated to it.
    /// </summary>
    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        /// <summary>
        /// Completed by navigation when the view model is closed with a result; the view model may
        /// cancel it when its view is destroyed without one.
        /// </summary>
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }
}
