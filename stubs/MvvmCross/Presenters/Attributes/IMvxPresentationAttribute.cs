// Stand-in for MvvmCross.Presenters.Attributes.IMvxPresentationAttribute (MvvmCross core).
using System;

namespace MvvmCross.Presenters.Attributes
{
    /// <summary>
    /// Marks how a view is presented.
    /// </summary>
    public interface IMvxPresentationAttribute
    {
        /// <summary>The view model the view shows.</summary>
        Type ViewModelType { get; set; }
    }
}
