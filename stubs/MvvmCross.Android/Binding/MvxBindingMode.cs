// Stand-in for MvvmCross.Binding.MvxBindingMode (MvvmCross binding): which way a binding moves values.
namespace MvvmCross.Binding
{
    /// <summary>
    /// Direction of a binding between a view model (source) and a view (target).
    /// </summary>
    public enum MvxBindingMode
    {
        /// <summary>The target binding's own default.</summary>
        Default,

        /// <summary>Source to target and back.</summary>
        TwoWay,

        /// <summary>Source to target, on every change.</summary>
        OneWay,

        /// <summary>Source to target, once.</summary>
        OneTime,

        /// <summary>Target to source only.</summary>
        OneWayToSource,
    }
}
