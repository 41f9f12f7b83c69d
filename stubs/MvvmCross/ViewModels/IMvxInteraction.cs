// Stand-in for MvvmCross.ViewModels.IMvxInteraction<T> (MvvmCross core).
using System;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A request from the view model that the view handles.
    /// </summary>
    public interface IMvxInteraction<T>
    {
        /// <summary>Raised with the request's value.</summary>
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }
}
