// Stand-in for MvvmCross.ViewModels.IMvxViewModel<TParameter, TResult> (MvvmCross core).
namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A view model that receives a parameter and returns a result.
    /// </summary>
    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }
}
