// Stand-in for MvvmCross.ViewModels.MvxInteraction<T> (MvvmCross core).
using System;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Raises requests to the views that listen.
    /// </summary>
    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        /// <inheritdoc />
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        /// <summary>Sends the request to the listening views.</summary>
        public void Raise(T request)
        {
            Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
        }
    }
}
