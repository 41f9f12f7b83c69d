// Stand-in for MvvmCross.Binding.Bindings.Target.MvxEventHandlerEventInfoTargetBinding (MvvmCross binding): binds
// a command to an event of the view found by name.
using System;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// Runs the bound command (when it can execute) each time the view raises the event.
    /// </summary>
    public class MvxEventInfoTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo targetEvent;
        private Delegate handler;
        private ICommand command;

        /// <summary>A binding of the event of the target.</summary>
        public MvxEventInfoTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            this.targetEvent = targetEvent;
            handler = Delegate.CreateDelegate(targetEvent.EventHandlerType, this, typeof(MvxEventInfoTargetBinding).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            targetEvent.AddEventHandler(target, handler);
        }

        /// <inheritdoc />
        public override Type TargetValueType => typeof(ICommand);

        /// <inheritdoc />
        public override void SetValue(object value)
        {
            command = value as ICommand;
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            if (handler != null && Target != null)
            {
                targetEvent.RemoveEventHandler(Target, handler);
            }
            handler = null;
            command = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }
    }
}
