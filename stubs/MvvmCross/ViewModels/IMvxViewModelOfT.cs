// Stand-in for MvvmCross.ViewModels.IMvxViewModel<TParameter> (MvvmCross core).
namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A view model that receives a navigation parameter.
    /// </summary>
    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        /// <summary>Receives the parameter, after Prepare() and before Initialize.</summary>
        void Prepare(TParameter parameter);
    }
}
