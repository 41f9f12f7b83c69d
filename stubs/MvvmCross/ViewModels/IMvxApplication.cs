// Stand-in for MvvmCross.ViewModels.IMvxApplication (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// The app's platform-neutral part: setup initializes it, the app start starts it.
    /// </summary>
    public interface IMvxApplication
    {
        /// <summary>Fills the container and registers the app start.</summary>
        void Initialize();

        /// <summary>Runs before the first view model is shown.</summary>
        Task Startup();

        /// <summary>Runs when the app start is reset.</summary>
        void Reset();
    }
}
