// Stand-in for MvvmCross.ViewModels.IMvxViewModel (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A view model's lifecycle: navigation calls Prepare then Initialize; the view calls the View* methods.
    /// </summary>
    public interface IMvxViewModel
    {
        /// <summary>The view was created.</summary>
        void ViewCreated();

        /// <summary>The view is about to appear.</summary>
        void ViewAppearing();

        /// <summary>The view appeared.</summary>
        void ViewAppeared();

        /// <summary>The view is about to disappear.</summary>
        void ViewDisappearing();

        /// <summary>The view disappeared.</summary>
        void ViewDisappeared();

        /// <summary>The view is destroyed; viewFinishing is false when it is only recreated.</summary>
        void ViewDestroy(bool viewFinishing = true);

        /// <summary>First lifecycle step after construction.</summary>
        void Prepare();

        /// <summary>Asynchronous start; navigation awaits it.</summary>
        Task Initialize();

        /// <summary>The running Initialize (it never faults: failures are logged).</summary>
        Task InitializeTask { get; set; }
    }
}
