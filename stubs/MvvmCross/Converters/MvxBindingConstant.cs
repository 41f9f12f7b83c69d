// Stand-in for MvvmCross' MvxBindingConstant (MvvmCross core): the values a converter returns when it has no value.
namespace MvvmCross.Converters
{
    /// <summary>
    /// Marker values understood by the binding engine.
    /// </summary>
    public static class MvxBindingConstant
    {
        /// <summary>The conversion has no value; the binding uses its fallback.</summary>
        public static readonly object UnsetValue = new object();

        /// <summary>The binding leaves the target as it is.</summary>
        public static readonly object DoNothing = new object();
    }
}
