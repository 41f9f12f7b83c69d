// Stand-in for AndroidX.RecyclerView.Widget.LinearLayoutManager: places rows in a line.
using Android.Content;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>
    /// Places a list's rows one after the other.
    /// </summary>
    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        /// <summary>
        /// A vertical layout manager.
        /// </summary>
        public LinearLayoutManager(Context context)
        {
        }
    }
}
