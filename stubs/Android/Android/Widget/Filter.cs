// Stand-in for Android.Widget.Filter: filters items by a text; the filtering runs on a worker thread and the
// results are published on the UI thread, as on Android.
using System.Threading.Tasks;
using Android.OS;
using Java.Lang;

namespace Android.Widget
{
    /// <summary>
    /// Filters the items of an adapter.
    /// </summary>
    public abstract class Filter : Object
    {
        /// <summary>
        /// Filters by the text (on a worker thread); the results are then published on the UI thread, and the
        /// listener, if any, is told how many were found.
        /// </summary>
        public void InvokeFilter(ICharSequence constraint, IFilterListener listener = null)
        {
            Task.Run(() =>
            {
                FilterResults results = PerformFiltering(constraint);
                new Handler(Looper.MainLooper).Post(() =>
                {
                    PublishResults(constraint, results);
                    listener?.OnFilterComplete(results.Count);
                });
            });
        }

        /// <summary>
        /// Text put in the field for a chosen item.
        /// </summary>
        public virtual ICharSequence ConvertResultToStringFormatted(Object resultValue)
        {
            return resultValue == null ? new String(string.Empty) : new String(resultValue.ToString());
        }

        /// <summary>
        /// Finds the items matching the text (called on a worker thread).
        /// </summary>
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);

        /// <summary>
        /// Shows the results (called on the UI thread).
        /// </summary>
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        /// <summary>
        /// Told when a filtering is done.
        /// </summary>
        public interface IFilterListener
        {
            /// <summary>The filtering found count items.</summary>
            void OnFilterComplete(int count);
        }

        /// <summary>
        /// Results of a filtering.
        /// </summary>
        public class FilterResults : Object
        {
            /// <summary>Number of items found.</summary>
            public int Count { get; set; }

            /// <summary>The items found.</summary>
            public Object Values { get; set; }
        }
    }
}
