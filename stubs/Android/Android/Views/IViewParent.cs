// Stand-in for Android.Views.IViewParent: what holds a view.
namespace Android.Views
{
    /// <summary>
    /// The parent of a view.
    /// </summary>
    public interface IViewParent
    {
        /// <summary>
        /// The parent's own parent, or null.
        /// </summary>
        IViewParent Parent { get; }
    }
}
