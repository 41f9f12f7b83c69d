// Stand-in for MvvmCross.Views.IMvxView (MvvmCross core).
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    /// <summary>
    /// A view bound to a view model.
    /// </summary>
    public interface IMvxView
    {
        /// <summary>The view's view model.</summary>
        IMvxViewModel ViewModel { get; set; }
    }
}
