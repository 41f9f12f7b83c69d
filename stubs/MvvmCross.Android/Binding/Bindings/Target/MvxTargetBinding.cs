// Stand-in for MvvmCross.Binding.Bindings.Target.MvxTargetBinding (MvvmCross binding): base of the view ends of bindings.
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// Keeps the target view and raises ValueChanged for two-way bindings; one-way unless overridden.
    /// </summary>
    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        /// <summary>A binding on the target.</summary>
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        /// <summary>The bound view (or other object).</summary>
        protected object Target { get; private set; }

        /// <inheritdoc />
        public abstract Type TargetValueType { get; }

        /// <inheritdoc />
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        /// <inheritdoc />
        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        /// <inheritdoc />
        public abstract void SetValue(object value);

        /// <inheritdoc />
        public virtual void SubscribeToEvents()
        {
        }

        /// <summary>Tells the binding that the view's value changed.</summary>
        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            ValueChanged = null;
            Target = null;
        }

        /// <summary>Stops listening to the view.</summary>
        protected virtual void Dispose(bool isDisposing)
        {
        }
    }
}
