// Stand-in for MvvmCross.ViewModels.MvxViewModelRequest (MvvmCross core).
using System;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// What navigation asks the presenter to show.
    /// </summary>
    public class MvxViewModelRequest
    {
        /// <summary>A request for the view model type.</summary>
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        /// <summary>The view model's type; the presenter finds the view for it.</summary>
        public Type ViewModelType { get; set; }
    }
}
