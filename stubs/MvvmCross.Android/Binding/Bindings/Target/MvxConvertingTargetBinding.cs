// Stand-in for MvvmCross.Binding.Bindings.Target.MvxConvertingTargetBinding<TTarget, TValue> (MvvmCross binding).
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// Converts each value to TValue (null gives TValue's default) and hands it to SetValueImpl; changes the
    /// view makes while a value is being put in are not reported back.
    /// </summary>
    public abstract class MvxConvertingTargetBinding<TTarget, TValue> : MvxTargetBinding<TTarget, TValue>
        where TTarget : class
    {
        private bool isUpdatingTarget;

        /// <summary>A binding on the target.</summary>
        protected MvxConvertingTargetBinding(TTarget target) : base(target)
        {
        }

        /// <inheritdoc />
        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
            {
                return;
            }
            var safeValue = (TValue)typeof(TValue).MakeSafeValue(value);
            if (ShouldSkipSetValueForViewSpecificReasons(target, safeValue))
            {
                return;
            }
            isUpdatingTarget = true;
            try
            {
                SetValueImpl(target, safeValue);
            }
            finally
            {
                isUpdatingTarget = false;
            }
        }

        /// <summary>True leaves the view as it is (e.g. it already shows the value).</summary>
        protected virtual bool ShouldSkipSetValueForViewSpecificReasons(TTarget target, TValue value)
        {
            return false;
        }

        /// <summary>Puts the value into the view.</summary>
        protected abstract void SetValueImpl(TTarget target, TValue value);

        /// <inheritdoc />
        protected override void FireValueChanged(object newValue)
        {
            if (!isUpdatingTarget)
            {
                base.FireValueChanged(newValue);
            }
        }
    }
}
