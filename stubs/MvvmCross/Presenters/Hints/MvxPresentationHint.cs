// Stand-in for MvvmCross.Presenters.Hints.MvxPresentationHint (MvvmCross core).
namespace MvvmCross.Presenters.Hints
{
    /// <summary>
    /// A presentation change asked of the presenter.
    /// </summary>
    public abstract class MvxPresentationHint
    {
    }
}
