// Stand-in for Android.Database.DataSetObserver: told when an adapter's data changes.
namespace Android.Database
{
    /// <summary>
    /// Watches a data set.
    /// </summary>
    public abstract class DataSetObserver : Java.Lang.Object
    {
        /// <summary>
        /// The data changed.
        /// </summary>
        public virtual void OnChanged()
        {
        }

        /// <summary>
        /// The data is no longer valid.
        /// </summary>
        public virtual void OnInvalidated()
        {
        }
    }
}
