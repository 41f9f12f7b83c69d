// Stand-in for MvvmCross.ViewModels.IMvxAppStart (MvvmCross core).
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Starts the app once: runs the application's startup, then shows the first view model.
    /// </summary>
    public interface IMvxAppStart
    {
        /// <summary>True once a start has begun.</summary>
        bool IsStarted { get; }

        /// <summary>Starts the app unless it has already been started.</summary>
        Task StartAsync(object hint = null);

        /// <summary>Resets the application and allows a new start.</summary>
        void ResetStart();
    }
}
