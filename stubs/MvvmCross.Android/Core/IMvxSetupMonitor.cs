// Stand-in for MvvmCross.Core.IMvxSetupMonitor (MvvmCross core): told when the setup has finished.
using System.Threading.Tasks;

namespace MvvmCross.Core
{
    /// <summary>
    /// Waits for the setup (e.g. the splash screen); called on the main thread once setup is complete.
    /// </summary>
    public interface IMvxSetupMonitor
    {
        /// <summary>The setup is complete.</summary>
        Task InitializationComplete();
    }
}
