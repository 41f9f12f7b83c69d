// Stand-in for MvvmCross.ViewModels.IMvxViewModelLoader (MvvmCross core).
namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Builds a request's view model and runs its lifecycle up to Initialize.
    /// </summary>
    public interface IMvxViewModelLoader
    {
        /// <summary>The request's instance, or a new view model after Prepare and the start of Initialize.</summary>
        IMvxViewModel LoadViewModel(MvxViewModelRequest request);

        /// <summary>A new view model after Prepare, Prepare(param) and the start of Initialize.</summary>
        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param);
    }
}
