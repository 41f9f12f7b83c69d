// Stand-in for MvvmCross.Presenters.Hints.MvxClosePresentationHint (MvvmCross core).
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters.Hints
{
    /// <summary>
    /// Asks to close the view of a view model.
    /// </summary>
    public class MvxClosePresentationHint : MvxPresentationHint
    {
        /// <summary>A hint to close the view model's view.</summary>
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        /// <summary>The view model whose view closes.</summary>
        public IMvxViewModel ViewModelToClose { get; private set; }
    }
}
