// Stand-in for MvvmCross.Platforms.Android.Binding.Target.MvxViewClickBinding and MvxViewLongClickBinding (MvvmCross
// Android binding).
using System;
using System.Windows.Input;
using Android.Views;

namespace MvvmCross.Platforms.Android.Binding.Target
{
    /// <summary>
    /// "Click" (or "LongClick") of a view runs the bound command when it can execute. For Click the view is
    /// enabled only while the command can execute (none bound: disabled).
    /// </summary>
    public class MvxViewClickBinding : MvxAndroidTargetBinding<View, ICommand>
    {
        private readonly bool longClick;
        private ICommand command;

        /// <summary>A binding of the view's click, or of its long press.</summary>
        public MvxViewClickBinding(View target, bool longClick = false) : base(target)
        {
            this.longClick = longClick;
            if (longClick)
            {
                target.LongClick += OnLongClick;
            }
            else
            {
                target.Click += OnClick;
            }
        }

        /// <inheritdoc />
        protected override void SetValueImpl(View target, ICommand value)
        {
            if (command != null)
            {
                command.CanExecuteChanged -= OnCanExecuteChanged;
            }
            command = value;
            if (command != null)
            {
                command.CanExecuteChanged += OnCanExecuteChanged;
            }
            RefreshEnabledState();
        }

        /// <inheritdoc />
        protected override void Dispose(bool isDisposing)
        {
            var target = Target;
            if (target != null)
            {
                target.Click -= OnClick;
                target.LongClick -= OnLongClick;
            }
            if (command != null)
            {
                command.CanExecuteChanged -= OnCanExecuteChanged;
                command = null;
            }
        }

        private void OnClick(object sender, EventArgs e)
        {
            Run();
        }

        private void OnLongClick(object sender, View.LongClickEventArgs e)
        {
            e.Handled = Run();
        }

        private bool Run()
        {
            if (command == null || !command.CanExecute(null))
            {
                return false;
            }
            command.Execute(null);
            return true;
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            RefreshEnabledState();
        }

        private void RefreshEnabledState()
        {
            var target = Target;
            if (target != null && !longClick)
            {
                target.Enabled = command != null && command.CanExecute(null);
            }
        }
    }
}
