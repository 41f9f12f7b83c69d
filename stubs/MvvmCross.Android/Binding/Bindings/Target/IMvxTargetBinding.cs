// Stand-in for MvvmCross.Binding.Bindings.Target.IMvxTargetBinding (MvvmCross binding).
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// The view end of a binding: takes values for one property (or event) of a view and, for two-way
    /// bindings, tells when the user changed it.
    /// </summary>
    public interface IMvxTargetBinding : IDisposable
    {
        /// <summary>Type of the values the target takes.</summary>
        Type TargetValueType { get; }

        /// <summary>Mode used when the binding text names none.</summary>
        MvxBindingMode DefaultMode { get; }

        /// <summary>Puts the value into the view.</summary>
        void SetValue(object value);

        /// <summary>Starts listening to the view's changes (two-way bindings).</summary>
        void SubscribeToEvents();

        /// <summary>Raised with the view's new value when the user changed it.</summary>
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }
}
