// Stand-in for MvvmCross.Binding.Bindings.Target.MvxTargetBinding<TTarget, TValue> (MvvmCross binding).
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// A target binding of a typed view taking typed values.
    /// </summary>
    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding
        where TTarget : class
    {
        /// <summary>A binding on the target.</summary>
        protected MvxTargetBinding(TTarget target) : base(target)
        {
        }

        /// <summary>The bound view; null once the binding is disposed.</summary>
        protected new TTarget Target => base.Target as TTarget;

        /// <inheritdoc />
        public override Type TargetValueType => typeof(TValue);
    }
}
