// Stand-in for MvvmCross.ViewModels.MvxViewModelInstanceRequest (MvvmCross core).
using System;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A request that carries the view model already built by navigation.
    /// </summary>
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        /// <summary>A request for the type; navigation sets the instance.</summary>
        public MvxViewModelInstanceRequest(Type viewModelType) : base(viewModelType)
        {
        }

        /// <summary>A request for this view model.</summary>
        public MvxViewModelInstanceRequest(IMvxViewModel viewModelInstance) : base(viewModelInstance.GetType())
        {
            ViewModelInstance = viewModelInstance;
        }

        /// <summary>The view model the view binds to.</summary>
        public IMvxViewModel ViewModelInstance { get; set; }
    }
}
