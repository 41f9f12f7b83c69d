// Stand-in for MvvmCross.Binding.Bindings.Target.MvxPropertyInfoTargetBinding (MvvmCross binding): binds a public
// property of the view found by name.
using System;
using System.Reflection;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// Sets the view's property (converted to its type). When the view has an event named after the
    /// property plus "Changed", the binding is two-way by default and reports the property's new value on
    /// that event. A property marked MvxSetToNullAfterBinding is set to null when the binding ends.
    /// </summary>
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo property;
        private readonly EventInfo changedEvent;
        private Delegate handler;

        /// <summary>A binding of the property of the target.</summary>
        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            this.property = property;
            changedEvent = target.GetType().FindEvent(property.Name + "Changed");
        }

        /// <inheritdoc />
        public override Type TargetValueType => property.PropertyType;

        /// <inheritdoc />
        public override MvxBindingMode DefaultMode => changedEvent != null && property.CanRead ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        /// <inheritdoc />
        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null || !property.CanWrite)
            {
                return;
            }
            var safeValue = property.PropertyType.MakeSafeValue(value);
            if (property.CanRead && Equals(property.GetValue(target), safeValue) && changedEvent != null)
            {
                return;
            }
            property.SetValue(target, safeValue);
        }

        /// <inheritdoc />
        public override void SubscribeToEvents()
        {
            if (changedEvent == null || handler != null || Target == null)
            {
                return;
            }
            handler = Delegate.CreateDelegate(changedEvent.EventHandlerType, this, typeof(MvxPropertyInfoTargetBinding).GetMethod(nameof(OnTargetChanged), BindingFlags.NonPublic | BindingFlags.Instance));
            changedEvent.AddEventHandler(Target, handler);
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (target == null)
            {
                return;
            }
            if (handler != null)
            {
                changedEvent.RemoveEventHandler(target, handler);
                handler = null;
            }
            if (property.CanWrite && property.GetCustomAttribute<MvxSetToNullAfterBindingAttribute>() != null)
            {
                property.SetValue(target, null);
            }
        }

        private void OnTargetChanged(object sender, EventArgs e)
        {
            var target = Target;
            if (target != null)
            {
                FireValueChanged(property.GetValue(target));
            }
        }
    }
}
