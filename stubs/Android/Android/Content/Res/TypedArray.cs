// Stand-in for Android.Content.Res.TypedArray: the values an attribute set gives for a list of attributes.
using Android.Host;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// Values of the attributes of a styleable, read from an attribute set.
    /// </summary>
    public class TypedArray : Java.Lang.Object
    {
        private readonly string[] values;

        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            values = new string[attrs.Length];
            for (int i = 0; i < attrs.Length; i++)
            {
                if (set != null && ResourceTable.TryGetName(attrs[i], out string kind, out string name))
                    values[i] = XmlAttributeSet.ValueOf(set, name);
            }
        }

        /// <summary>
        /// Number of attributes.
        /// </summary>
        public int Length()
        {
            return values.Length;
        }

        /// <summary>
        /// Text of the attribute at the index (references resolved), or null when the set does not give it.
        /// </summary>
        public virtual string GetString(int index)
        {
            return values[index] == null ? null : ResourceTable.Resolve(values[index]);
        }

        /// <summary>
        /// True when the set gives the attribute at the index.
        /// </summary>
        public virtual bool HasValue(int index)
        {
            return values[index] != null;
        }

        /// <summary>
        /// Gives the array back for reuse.
        /// </summary>
        public virtual void Recycle()
        {
        }
    }
}
