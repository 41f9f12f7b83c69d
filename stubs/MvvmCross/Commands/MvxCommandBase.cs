// Stand-in for MvvmCross.Commands.MvxCommandBase (MvvmCross core).
using System;
using MvvmCross.Base;

namespace MvvmCross.Commands
{
    /// <summary>
    /// Holds the CanExecuteChanged event and raises it on the main thread.
    /// </summary>
    public abstract class MvxCommandBase : MvxMainThreadDispatchingObject
    {
        /// <summary>Raised when CanExecute may have changed.</summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>Raises CanExecuteChanged on the main thread.</summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                InvokeOnMainThreadAsync(() => handler(this, EventArgs.Empty));
            }
        }
    }
}
