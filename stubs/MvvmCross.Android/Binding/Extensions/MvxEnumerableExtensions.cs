// Stand-in for MvvmCross.Binding.Extensions.MvxEnumerableExtensions (MvvmCross binding): untyped list helpers the
// adapters use.
using System.Collections;

namespace MvvmCross.Binding.Extensions
{
    /// <summary>
    /// Count, item and position of an untyped sequence (a list is read directly, anything else is walked).
    /// </summary>
    public static class MvxEnumerableExtensions
    {
        /// <summary>Number of items; 0 for null.</summary>
        public static int Count(this IEnumerable enumerable)
        {
            if (enumerable == null)
            {
                return 0;
            }
            if (enumerable is ICollection collection)
            {
                return collection.Count;
            }
            var count = 0;
            var enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
            }
            return count;
        }

        /// <summary>The item at the position; null when the position is outside the sequence.</summary>
        public static object ElementAt(this IEnumerable enumerable, int position)
        {
            if (enumerable == null || position < 0)
            {
                return null;
            }
            if (enumerable is IList list)
            {
                return position < list.Count ? list[position] : null;
            }
            var enumerator = enumerable.GetEnumerator();
            for (var i = 0; i <= position; i++)
            {
                if (!enumerator.MoveNext())
                {
                    return null;
                }
            }
            return enumerator.Current;
        }

        /// <summary>Position of the first item equal to the value; -1 when there is none.</summary>
        public static int GetPosition(this IEnumerable enumerable, object value)
        {
            if (enumerable == null)
            {
                return -1;
            }
            var position = 0;
            foreach (var item in enumerable)
            {
                if (Equals(item, value))
                {
                    return position;
                }
                position++;
            }
            return -1;
        }
    }
}
